/*
 * Sets every file-playback player in the Manager's Items to PlayFileSpeed.Speed1. It is the
 * counterpart of AllSpeedDownPlayCommand, which sets Speed4.
 */
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    class AllSpeedUpPlayCommand : SixteenVideoMenuCommand
    {
        protected override void InternalRun()
        {
            if (Manager != null)
            {
                IFilePlayBack imgPlay;
                foreach (Control children in Manager.Items)
                {
                    // Only ControlViewPlay items whose Player is an IFilePlayBack are changed; all
                    // other items keep their state.
                    if ((children is ControlViewPlay) && (children as ControlViewPlay).Player is IFilePlayBack)
                    {
                        imgPlay = (children as ControlViewPlay).Player as IFilePlayBack;
                        PlayFileSpeed speed = imgPlay.Speed;
                        imgPlay.Speed = PlayFileSpeed.Speed1;
                    }
                }
            }
        }
    }

   
}
