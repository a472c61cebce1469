/*
 * Pairs one camera with one configured analysis algorithm and tracks an alarm state. The camera
 * and the algorithm are fixed at construction, so changing either one needs a new CameraAnalysis.
 */
using TORTAVIA.NetView.Module.Entity;

namespace VideoAnalysis
{
    /// <summary>
    /// 摄像机的视频分析设置情况(基本工作相机名称和智能分析相机算法类型有关)
    /// </summary>
    public class CameraAnalysis
    {
        private CameraDevice m_CameraDevice;

        /// <summary>
        /// 相机实例
        /// </summary>
        public CameraDevice CameraDevice
        {
            get { return m_CameraDevice; }
        }

        private IAnalysis m_Analysis;

        /// <summary>
        /// 相机配置的智能分析算法
        /// </summary>
        public IAnalysis Analysis
        {
            get { return m_Analysis; }
        }

        /// <summary>
        /// Defaults to 0 and is stored as given; callers decide what the other values mean.
        /// </summary>
        private int m_AlarmStatus;

        /// <summary>
        /// 报警状态:是否有告警产生
        /// </summary>
        public int AlarmStatus
        {
            get { return m_AlarmStatus; }
            set { m_AlarmStatus = value; }
        }

        public CameraAnalysis(CameraDevice cameraDevice, IAnalysis analysis)
        {
            this.m_CameraDevice = cameraDevice;
            this.m_Analysis = analysis;
        }
    }
}
