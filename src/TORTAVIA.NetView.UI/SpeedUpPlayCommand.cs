/*
 * Sets the owning IFilePlayBack player's speed to PlayFileSpeed.Speed1; it is the single-view
 * counterpart of AllSpeedUpPlayCommand.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频文件播放（加速）命令  
    /// </summary>
    class SpeedUpPlayCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (Owner is IFilePlayBack)
            {
                IFilePlayBack filePlay = Owner as IFilePlayBack;

                PlayFileSpeed speed = filePlay.Speed;
                filePlay.Speed = PlayFileSpeed.Speed1;
            }
        }
    }
}
