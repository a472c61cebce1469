/*
 * Command that stops playback on the hit screen of the selected video wall, first through its
 * player control and then by ending its view play.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class StopPlayCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.PlayerControl.Stop();
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.StopViewPlay();
        }
    }
}
