/*
 * Calls OpenPropertise on the currently hit screen of the shared wall panel.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class OpenPropertiesCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.OpenPropertise();
        }
    }
}
