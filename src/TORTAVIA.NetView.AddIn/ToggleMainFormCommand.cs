/*
 * Toggles the main workbench form between minimized and the window state it had before.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;


namespace TORTAVIA.NetView.AddIn
{
    public class ToggleMainFormCommand : AbstractCommand
    {
        /// <summary>
        /// Shared by all instances. It holds the state from before the last minimize and defaults
        /// to Normal, so restoring before any minimize through this command gives Normal.
        /// </summary>
        private static System.Windows.Forms.FormWindowState PreFormWindowState;
        public override void Run()
        {
            System.Windows.Forms.Form mainForm = WorkbenchSingleton.Workbench as System.Windows.Forms.Form;
            if (mainForm.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                mainForm.WindowState = PreFormWindowState;
            }
            else
            {
                PreFormWindowState = mainForm.WindowState;
                mainForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
        }
    }
}
