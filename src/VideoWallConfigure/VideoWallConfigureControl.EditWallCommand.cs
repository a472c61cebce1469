/*
 * Edits the current wall through the shared wall panel's EditWall method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class EditWallCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.EditWall();
        }
    }
}
