/*
 * Event argument types for download notifications: one carries a bare DownLoadingState value, the
 * other carries the DownloadState task itself.
 */
using System;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 下载状态变化的事件
    /// </summary>
    public class DownloadStateTransEventArgs : EventArgs
    {
        public DownloadStateTransEventArgs(DownLoadingState state)
        {
            m_DownLoadingState = state;
        }
        private DownLoadingState m_DownLoadingState;

        public DownLoadingState DownLoadingState
        {
            get { return m_DownLoadingState; }
            set { m_DownLoadingState = value; }
        }
    }

    /// <summary>
    /// 下载状态变化的通知事件
    /// </summary>
    public class DownLoadEventArgs : EventArgs
    {
        public DownLoadEventArgs(DownloadState state)
        {
            // Holds a reference to the task rather than a snapshot, so a handler reads the task's
            // state and progress as they are when the handler runs.
            m_DownLoadState = state;
        }
        private DownloadState m_DownLoadState;

        public DownloadState DownLoadState
        {
            get { return m_DownLoadState; }
            set { m_DownLoadState = value; }
        }
    }
}
