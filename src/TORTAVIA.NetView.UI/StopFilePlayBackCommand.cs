/*
 * Calls Stop on the owning player when it is an IFilePlayBack; other owners are ignored.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    class StopFilePlayBackCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (Owner is IFilePlayBack)
            {
                IFilePlayBack filePlay = Owner as IFilePlayBack;
                filePlay.Stop();
            }
        }

      
    }
}
