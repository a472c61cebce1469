/*
 * Plays the last five minutes of the owning view's camera from local storage. It hands a
 * VideoFileTimeslice to the ViewPlayManager that contains the view.
 */
using System;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放最近5分钟视频
    /// </summary>
    class PlayLast5MVideoCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IViewPlay player = this.Owner as IViewPlay;
            if (player != null)
            {
                ViewPlayManager manager = (player as Control).Parent.Parent as ViewPlayManager;
                if (manager != null)
                {
                    CameraDevice device = player.CameraDevice;
                    string startTime, endTime;
                    // Both ends are formatted as text: at 10:07:30 the range runs from 10:02:30 to
                    // 10:07:30. DateTime.Now is read twice, so the two ends can differ from
                    // exactly five minutes by a few ticks.
                    startTime = DateTime.Now.AddMinutes( -5).ToString("yyyy-MM-dd HH:mm:ss");
                    endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                 

                    // Without a camera device, nothing is played.
                    if (device != null)
                    {
                        VideoFileTimeslice vf = new VideoFileTimeslice(device, startTime, endTime);
                        vf.SourceFilePosition = FileStorePostion.Local;
                        manager.PlayWithTime(vf);

                    }
                }
            }
        }
    }
}
