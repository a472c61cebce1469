/*
 * Command that splits the hit screen of the selected video wall into 16 sub-screens through its
 * MultiScreen helper.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallPlay
{
    internal class Set16ScreenCommand : CatchedExceptionCommand
    {
       

        protected override void InternalRun()
        {

            VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.MultiScreen.SetMultiScreen(16);
        }
    }
}
