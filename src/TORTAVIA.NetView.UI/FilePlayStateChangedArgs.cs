/*
 * Carries the new playback state of a file as event data. The only constructor always assigns the
 * state, so the Stop initializer on the field is always overwritten, and CurrentState exposes the
 * value read-only.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放文件时的状态改变事件参数类
    /// </summary>
    public class FilePlayStateChangedArgs : EventArgs
    {
        private FilePlayBackState m_CurrentState = FilePlayBackState.Stop;

        /// <summary>
        /// 当前的状态
        /// </summary>
        public FilePlayBackState CurrentState
        {
            get { return m_CurrentState; }
        }

        /// <summary>
        /// 播放文件状态参数类构造函数
        /// </summary>
        /// <param name="State">播放文件时的状态</param>
        public FilePlayStateChangedArgs(FilePlayBackState State)
        {
            m_CurrentState = State;
        }
    }
}
