/*
 * Stops every playing ControlViewPlay in the ViewPlayManager that contains the owning player.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 停止全部显示视频
    /// </summary>
    class StopAllPlayCommand : CatchedExceptionCommand 
    {
        protected override void InternalRun()
        {
            if (this.Owner != null)
            {
                IPlay currentPlay = this.Owner as IPlay;
                // If the owner's grandparent is not a ViewPlayManager, nothing is stopped.
                ViewPlayManager viewPlayManager = (((currentPlay as Control).Parent.Parent) as ViewPlayManager);
                if (viewPlayManager != null)
                {
                    foreach (Control ctrl in viewPlayManager.Controls)
                    {
                        ControlViewPlay controlViewPlay = ctrl as ControlViewPlay;
                        // Views that are not playing are left alone, so Stop is called only on
                        // active ones.
                        if (controlViewPlay != null && controlViewPlay.IsPlaying)
                        {
                            controlViewPlay.Stop();
                        }
                    }
                }
            }
        }
    }

}
