/*
 * Carries either the time left to finish a download or the current download speed as event data,
 * chosen by an integer type code given to the constructor. ParaType tells a handler which of the
 * two read-only values was filled in.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 下载文件的时间和速度参数类
    /// </summary>
    public class FileDownloadingParatArgs : EventArgs
    {
        private TimeSpan m_NeedingTime = new TimeSpan(0, 0, 0);

        /// <summary>
        /// 下载文件时需要的时间
        /// </summary>
        public TimeSpan NeedingTime
        {
            get { return m_NeedingTime; }
        }
        private double m_Speed;
        /// <summary>
        /// 下载文件时的速度
        /// </summary>
        public double Speed
        {
            get { return m_Speed; }
        }
        private TimeOrSpeed m_ParaType;
        /// <summary>
        /// 参数类型
        /// 类型1表示时间参数，类型2表示速度参数
        /// </summary>
        public TimeOrSpeed ParaType
        {
            get { return m_ParaType; }
        }

        /// <summary>
        /// 下载文件参数类构造函数
        /// </summary>
        /// <param name="type">参数类型。类型1表示时间参数，类型2表示速度参数</param>
        /// <param name="value">根据不同类型写入的参数。当类型1时，给出的应是距离下载完成所需时间（单位是秒）；当类型2时，给出的应是下载文件时的速度（单位是Kbps）</param>
        public FileDownloadingParatArgs(int type, int value)
        {
            // A type other than 1 or 2 fills nothing. NeedingTime stays at zero, Speed stays at 0
            // and ParaType stays at its enum default.
            if (type == 1)//时间参数
            {
                // For example, a value of 90 gives a NeedingTime of 00:01:30.
                m_NeedingTime = TimeSpan.FromSeconds(value);
                m_ParaType = TimeOrSpeed.Time;
            }
            else if (type == 2)//速度参数
            {
                m_Speed = value;
                m_ParaType = TimeOrSpeed.Speed;
            }
        }
    }

}
