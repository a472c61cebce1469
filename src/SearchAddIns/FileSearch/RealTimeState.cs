/*
 * Holds the live progress of one download: its state, percentage text, begin and end times,
 * remaining time and speed. Assigning the state resets the related fields so that a stopped or
 * finished task shows consistent values.
 */
using System;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 文件下载实时状态
    /// </summary>
    public class RealTimeState
    {
        public RealTimeState()
        {
            DefaultState();
        }
        private DownLoadingState m_DownLoadingState = SearchAddIns.FileSearch.DownLoadingState.Stop;
        /// <summary>
        /// 文件下载实时状态
        /// </summary>
        public DownLoadingState DownLoadingState
        {
            get { return m_DownLoadingState; }
            set {
                // Stop clears the times, speed and remaining time but keeps Percent, so a stopped
                // task still shows its last percentage.
                if (value == DownLoadingState.Stop)
                {
                    m_BeginTime = null;
                    m_EndTime = null;
                    m_Speed = 0;
                    m_NeedingTime = new TimeSpan(0, 0, 0);
                }
                else if (value == DownLoadingState.Downloaded)
                {
                    // Downloaded fixes Percent at "1" and zeroes speed and remaining time, while
                    // the begin and end times are kept.
                    m_Percent = "1";
                    m_Speed = 0;
                    m_NeedingTime = new TimeSpan(0, 0, 0);
                }
                m_DownLoadingState = value; 
            }
        }

        private string m_Percent = "0";
        /// <summary>
        /// 文件下载实时百分比
        /// </summary>
        public string Percent
        {
            get { return m_Percent; }
            set { m_Percent = value; }
        }

        private DateTime? m_BeginTime;
        /// <summary>
        /// 下载任务开始实时间
        /// </summary>
        public DateTime? BeginTime
        {
            get { return m_BeginTime; }
            set { m_BeginTime = value; }
        }
        /// <summary>
        /// 下载任务结束时间
        /// </summary>
        private DateTime? m_EndTime;

        public DateTime? EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }
        /// <summary>
        /// 恢复到默认的下载实时状态
        /// </summary>
        public void DefaultState()
        {
            // Resets only the state and the times; Percent, NeedingTime and Speed keep their
            // values.
            m_DownLoadingState = SearchAddIns.FileSearch.DownLoadingState.Stop;
            m_BeginTime = null;
            m_EndTime = null;
        }

        private TimeSpan m_NeedingTime = new TimeSpan(0,0,0);

        public TimeSpan NeedingTime
        {
            get { return m_NeedingTime; }
            set { m_NeedingTime = value; }
        }

        private double m_Speed;

        public double Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

    }
}
