/*
 * Calls Play on the owning player when it is an IFilePlayBack; other owners are left alone.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频文件播放（Play）命令
    /// </summary>
    class PlayFileCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (Owner is IFilePlayBack)
            {
                IFilePlayBack filePlay = Owner as IFilePlayBack;
                filePlay.Play();
            }
        }
    }
}
