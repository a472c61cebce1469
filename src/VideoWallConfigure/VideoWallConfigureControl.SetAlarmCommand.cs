/*
 * Toggles the alarm flag of the hit screen. IsChecked reads the screen's AlarmRect, where 1 means
 * checked, and falls back to the stored base value when no screen is hit.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class SetAlarmCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            // Passes the opposite of the current state, so a screen with AlarmRect 1 receives
            // false.
            VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.SetAlarm(!IsChecked);
        }
        public override bool IsChecked
        {
            get
            {
                if (VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen == null) { return base.IsChecked; }
                else
                    return VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.AlarmRect == 1;
            }
            set
            {
                base.IsChecked = value;
            }
        }

    }
}
