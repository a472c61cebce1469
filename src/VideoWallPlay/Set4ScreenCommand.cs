/*
 * Switches the hit screen of the wall selected in the shared VideoWallPlayControl to a 4-pane
 * multi-screen layout.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class Set4ScreenCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.MultiScreen.SetMultiScreen(4);
        }
    }
}
