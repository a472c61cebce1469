/*
 * Plays a recording file on the owning VideoWallRecordNavigationControl; nothing happens if the
 * owner is another type or no file is selected.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace VideoWallPlay
{
    /// <summary>
    /// 播放录像文件
    /// </summary>
    class PlayFileCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallRecordNavigationControl control = this.Owner as VideoWallRecordNavigationControl;
            if (control != null && control.SelectedFiles.Count > 0)
            {
                // Only the first selected file is played, cast to IIDName.
                control.PlayFile((IIDName)control.SelectedFiles[0]);
            }
        }
    }
}
