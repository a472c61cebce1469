/*
 * Menu command that opens the password change form as a modal dialog owned by the workbench main
 * form.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    public class ChangePasswordCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            ChangePasswordForm form = new ChangePasswordForm();
            form.ShowDialog(WorkbenchSingleton.MainForm);
        }
    }
}
