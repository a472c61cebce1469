/*
 * Starts quick shape creation on the owning WallPanel, using Owner rather than the shared
 * instance; other owners are ignored.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class NewQuickScreenCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (Owner is WallPanel)
            {
                (Owner as WallPanel).wallAbstract.BeginQuickShape();
            }
        }
    }
}
