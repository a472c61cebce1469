/*
 * Removes the screens of the shared wall through the wall panel's DeleteAll method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class DeleteAllScreenCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.DeleteAll();
        }
    }
}
