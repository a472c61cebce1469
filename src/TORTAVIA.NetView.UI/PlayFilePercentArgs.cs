/*
 * Carries a file's playback progress as a read-only double set once by the constructor. The value
 * is stored as passed with no range check, so its scale depends on the caller.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放视频媒体文件的进度事件类
    /// </summary>
    public class PlayFilePercentArgs : EventArgs
    {
        private double percent;
        /// <summary>
        /// 视频播放的进度
        /// </summary>
        public double PlayPercent
        {
            get { return percent; }
        }

        /// <summary>
        /// 视频文件播放的进度参数类
        /// </summary>
        /// <param name="PlayPercent">播放的进度</param>
        public PlayFilePercentArgs(double PlayPercent)
        {
            percent = PlayPercent;
        }
        
    }
}
