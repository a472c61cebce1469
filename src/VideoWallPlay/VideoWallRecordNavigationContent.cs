/*
 * Record navigation content for the video wall that supplies its own
 * VideoWallRecordNavigationControl to the base class and stops a unit's recording file.
 */
using SixteenVideo;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.AddIn;

namespace VideoWallPlay
{
    class VideoWallRecordNavigationContent : RecordNavigationContent
    {

        private VideoWallRecordNavigationControl m_vc = new VideoWallRecordNavigationControl();

        /// <summary>
        /// 返回控件中导航类型的控件
        /// </summary>
        protected override RecordNavigationControl vc
        {
            get { return m_vc; }
        }

        /// <summary>
        /// 工具条命令直接调用的方法，停止该项的录像文件
        /// </summary>
        public override void StopItem(object Item)
        {
            ScreenWallUnit unit = Item as ScreenWallUnit;
            // Non-ScreenWallUnit items and units without a video file are ignored.
            if ((unit != null) && (unit.VideoFile != null))
            {

                // The file is passed as IIDName; if it is not one, the as cast makes Stop receive
                // null.
                vc.Stop(unit.VideoFile as IIDName);

            }
            
            return;

        }
    }
}
