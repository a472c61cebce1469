/*
 * Stops playback of a recording file on the owning VideoWallRecordNavigationControl; nothing
 * happens for another owner type or an empty selection.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace VideoWallPlay
{
    /// <summary>
    /// 停止录像文件回放
    /// </summary>
    class StopFilePlayCommand:CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            VideoWallRecordNavigationControl control = this.Owner as VideoWallRecordNavigationControl;
            if (control != null && control.SelectedFiles.Count > 0)
            {
                // Only the first selected file, cast to IIDName, is stopped.
                control.Stop((IIDName)control.SelectedFiles[0]);
            }
        }
    }
}
