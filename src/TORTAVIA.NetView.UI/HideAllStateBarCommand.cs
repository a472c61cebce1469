/*
 * Hides the state bar on every ControlViewPlay held by the ViewPlayManager that contains the
 * owning player. It is the inverse of ShowAllStateBarCommand.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    ///  隐藏全部状态条命令
    /// </summary>
    public class HideAllStateBarCommand : CatchedExceptionCommand
    {        
       protected override void InternalRun()
        {

                // A null Owner does nothing. Otherwise the owner is treated as a Control sitting
                // two levels below the manager.
                if (this.Owner != null)
                {
                    IPlay currentPlay = this.Owner as IPlay;
                    ViewPlayManager viewPlayManager = (((currentPlay as Control).Parent.Parent) as ViewPlayManager);
                    if (viewPlayManager != null)
                    {
                        foreach (Control ctrl in viewPlayManager.Controls)
                        {
                            ControlViewPlay controlViewPlay = ctrl as ControlViewPlay;
                            // Children of the manager that are not ControlViewPlay are skipped.
                            if (controlViewPlay != null)
                            {
                                controlViewPlay.IsShowStateBar = false;
                            }
                        }
                    }
                }
        }

    }
}
