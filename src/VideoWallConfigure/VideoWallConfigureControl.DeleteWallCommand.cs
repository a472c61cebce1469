/*
 * Deletes the current wall through the shared wall panel's DeleteWall method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class DeleteWallCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.DeleteWall();
        }
    }
}
