/*
 * Command that asks the hit screen of the selected video wall to change its view-play visibility.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class ChangeViewPlayVisibleCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.ChangeViewPlayVisible();
        }
    }
}
