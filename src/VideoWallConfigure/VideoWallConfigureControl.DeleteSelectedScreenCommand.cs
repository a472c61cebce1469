/*
 * Removes the selected screens of the shared wall via the wall panel's DeleteSelected method.
 */
using TORTAVIA.NetView.AddIn;

namespace VideoWallConfigure
{
    public class DeleteSelectedScreenCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.DeleteSelected();
        }
    }
}
