/*
 * Carries the current view playback state as event data. The constructor stores the given
 * ViewPlayStates value once, and CurrentState returns it read-only, so a handler cannot change the
 * state this object reports.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频播放状态改变的事件参数类
    /// </summary>
    public class PlayStateChangedEventArgs : EventArgs
    {
        private ViewPlayStates m_State;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="CurrentState">当前状态</param>
        public PlayStateChangedEventArgs(ViewPlayStates CurrentState)
        {
            m_State = CurrentState;
        }
        /// <summary>
        /// 当前的播放状态
        /// </summary>
        public ViewPlayStates CurrentState
        {
            get
            {
                return m_State;
            }            
        }
    }
}
