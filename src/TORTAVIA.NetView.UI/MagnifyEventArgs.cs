/*
 * Carries the new magnification state for magnification-change events; the state is set at
 * construction and is read-only afterwards.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 局部放大状态改变的参数
    /// </summary>
    public class MagnifyEventArgs : EventArgs
    {
        private VideoMagnify m_State;

        public MagnifyEventArgs(VideoMagnify State)
        {
            m_State = State;
        }

        public VideoMagnify State
        {
            get { return m_State; }
        }
    }
}
