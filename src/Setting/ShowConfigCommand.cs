/*
 * Opens the settings form as a modal dialog, so InternalRun returns only after the form closes.
 */
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace Setting
{
    class ShowConfigCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            SettingForm f = new SettingForm();
            f.ShowDialog();
        }

    }
}
