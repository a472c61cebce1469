using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.UI;

namespace VideoWallPlay
{
    /// <summary>
    /// 电视墙的录像文件导航页：查到的录像文件在电视墙选中的单元上回放
    /// </summary>
    class VideoWallRecordNavigationControl : RecordNavigationControl
    {
        /// <summary>
        /// 在电视墙选中的单元上回放文件
        /// </summary>
        public override void PlayFile(IIDName file)
        {
            ScreenWallUnit unit = VideoWallPlayControl.Instance.SelectedUnit;
            if (unit != null && unit.Player != null && file is VideoFile)
            {
                unit.Player.PlayFile(file as VideoFile);
            }
        }

        /// <summary>
        /// 停止当前电视墙上正在回放该文件的单元
        /// </summary>
        public override void Stop(IIDName file)
        {
            ScreenWallUnit unit = VideoWallPlayControl.Instance.videoControl.FindUnit(file);
            if (unit != null && unit.Player != null)
            {
                unit.Player.Stop();
            }
        }
    }
}
