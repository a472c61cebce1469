/*
 * Creates a new wall through the shared wall panel's CreateNewWall method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class NewWallCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.CreateNewWall();
        }
    }
}
