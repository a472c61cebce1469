/*
 * Switches the hit screen of the wall selected in the shared VideoWallPlayControl to a 9-pane
 * multi-screen layout.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class Set9ScreenCommand: CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.MultiScreen.SetMultiScreen(9);
        }
    }
}
