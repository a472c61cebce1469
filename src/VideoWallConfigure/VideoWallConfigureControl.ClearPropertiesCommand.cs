/*
 * Clears the currently hit screen on the shared wall panel by calling its ClearScreen method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class ClearPropertiesCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.ClearScreen();
        }
    }
}
