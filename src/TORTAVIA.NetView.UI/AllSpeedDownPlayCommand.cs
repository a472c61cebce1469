/*
 * Sets the playback speed of every file-playback player in the Manager's Items to
 * PlayFileSpeed.Speed4 in one pass. Manager is found by SixteenVideoMenuCommand through the owning
 * control's grandparent.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频文件播放（减速）命令  
    /// </summary>
    class AllSpeedDownPlayCommand : SixteenVideoMenuCommand
    {
        protected override void InternalRun()
        {
            // Manager is null when the owner's grandparent is not a ViewPlayManager, and then
            // nothing changes.
            if (Manager != null)
            {
                IFilePlayBack imgPlay;
                foreach (Control children in Manager.Items)
                {
                    // Items that are not a ControlViewPlay, or whose Player does not implement
                    // IFilePlayBack, are skipped.
                    if ((children is ControlViewPlay) && (children as ControlViewPlay).Player is IFilePlayBack)
                    {
                        imgPlay = (children as ControlViewPlay).Player as IFilePlayBack;
                        PlayFileSpeed speed = imgPlay.Speed;
                        int speedCounter = Enum.GetValues(typeof(PlayFileSpeed)).Length;
                        imgPlay.Speed = PlayFileSpeed.Speed4;
                    }
                }

            }
        }
    }

   
}
