/*
 * Command that restarts playback on the player control of the hit screen of the selected video
 * wall.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class RestartPlayCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.PlayerControl.Restart();
        }
    }
}
