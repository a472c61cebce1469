/*
 * Toggles the hit screen between a 9-way split and a single view. The checked state is derived
 * from whether the hit screen has exactly 9 decode channels, and is false with no hit screen or no
 * channel list. The setter passes the value to the base class, which the getter ignores.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class Set9ScreenCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            // With 9 channels Run resets to one; with 1, 4 or 16 it switches to 9.
            if (this.IsChecked)
            {
                VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.SetMultiScreen(1);
            }
            else
            {
                VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.SetMultiScreen(9);
            }
            // Updates the displayed screen text to match the new channel count.
            VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.FormatText(VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel);
        }
        public override bool IsChecked
        {
            get
            {
                if (VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen == null || VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel.DecodeChannels == null) { return false; }
                return VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel.DecodeChannels.Count == 9;
            }
            set
            {
                base.IsChecked = value;
            }
        }
    }
}
