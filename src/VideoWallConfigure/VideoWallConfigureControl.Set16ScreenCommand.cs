/*
 * Toggles the hit screen between a 16-way split and a single view. The checked state is read live
 * from the hit screen's decode channel count, so the menu follows the screen rather than a stored
 * flag. The setter still stores the value in the base class, but the getter never reads it.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class Set16ScreenCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            // Checked means the count is 16, so Run falls back to one channel. Any other count,
            // such as 4, switches to 16.
            if (IsChecked)
            {
                VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.SetMultiScreen(1);
            }
            else
            {
                VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.SetMultiScreen(16);
            }
            // Refreshes the screen's text after its channel count has changed.
            VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.FormatText(VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel);
        }
        public override bool IsChecked
        {
            get
            {
                if (VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen == null || VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel.DecodeChannels == null) { return false; }
                return VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen.Screen.OutputChannel.DecodeChannels.Count == 16;
            }
            set
            {
                base.IsChecked = value;
            }
        }
    }
}
