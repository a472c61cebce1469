/*
 * Toolbar and menu commands for the alarm view. The three empty subclasses take their back, front
 * and up behaviour unchanged from their base classes, ShowReportCommand flips the alarm control's
 * report mode, and PropertyCommand calls ShowPerperty on its owning AlarmControl.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;


namespace SearchAddIns.AlarmSearch
{
    class AlarmBackCommand : BackCommand
    {

    }

    class AlarmFrontCommand : FrontCommand
    {

    }


    class AlarmUpCommand : UpCommand
    {

    }

    class ShowReportCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            // The owner must be a ToolBarCheckBox whose Caller is an AlarmControl; otherwise a
            // cast yields null and the next line throws.
            AlarmControl control = (this.Owner as ToolBarCheckBox).Caller as AlarmControl;
            control.IsReportViewer = !control.IsReportViewer;
            // The check mark is read back from the control after the flip, so the toolbar shows
            // the control's actual mode.
            IsChecked = control.IsReportViewer;
        }
    }

    class PropertyCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            AlarmControl control = this.Owner as AlarmControl;
            control.ShowPerperty();
        }
    }
}
