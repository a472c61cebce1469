/*
 * Saves the current wall through the shared wall panel's SaveWall method.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class SaveScreenWallCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallConfigureControl.Instance.wall.wallAbstract.SaveWall();
        }
    }
}
