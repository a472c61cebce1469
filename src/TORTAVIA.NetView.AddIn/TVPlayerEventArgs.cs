/*
 * Event argument types that each carry one value to handlers: SpeedEventArgs holds a Speed that
 * handlers can also replace through its setter, while IntEventArgs holds an integer fixed at
 * construction.
 */
using System;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 播放速度改变事件参数（电视墙播放器 ITVPlayer.SpeedChanged）
    /// </summary>
    public class SpeedEventArgs : EventArgs
    {
        Speed m_Speed;
        public Speed Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }
        public SpeedEventArgs(Speed speed)
        {
            m_Speed = speed;
        }
    }

    /// <summary>
    /// 带一个整数参数的事件参数（定位的百分比、分割的画面数）
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, since Param has no setter.
        /// </summary>
        int m_Param;
        public int Param
        {
            get { return m_Param; }
        }
        public IntEventArgs(int param)
        {
            m_Param = param;
        }
    }
}
