/*
 * Command that undoes the multi-screen split on the hit screen of the selected video wall.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    internal class UnSetMuiltiCommand:CatchedExceptionCommand 
    {
        protected override void InternalRun()
        {
            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.MultiScreen.UnSetMultiScreen();
        }
    }
}
