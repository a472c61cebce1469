/*
 * Event data for a finished change to a video analysis algorithm. It carries whether the change
 * succeeded and the AnalysisDescription involved; the constructor sets both and both stay
 * writable.
 */
using System;

namespace VideoAnalysis
{
    /// <summary>
    /// 事件类：表示一个智能视频分析算法被修改
    /// </summary>
    public class AnalysisModifiedEventArgs : EventArgs
    {
        private bool m_IsSucceed;

        /// <summary>
        /// 是否被修改成功
        /// </summary>
        public bool IsSucceed
        {
            get { return m_IsSucceed; }
            set { m_IsSucceed = value; }
        }

        /// <summary>
        /// Stored exactly as passed to the constructor, null included.
        /// </summary>
        private AnalysisDescription m_AnalysisDescription;

        /// <summary>
        /// 分析描述类
        /// </summary>
        public AnalysisDescription AnalysisDescription
        {
            get { return m_AnalysisDescription; }
            set { m_AnalysisDescription = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isSucceed">是否修改成功</param>
        /// <param name="analysisDescription">视频分析算法的描述</param>
        public AnalysisModifiedEventArgs(bool isSucceed, AnalysisDescription analysisDescription)
        {
            // The flag and the description are stored independently, so a failed change can still
            // carry a description.
            m_IsSucceed = isSucceed;
            this.m_AnalysisDescription = analysisDescription;
        }
    }

}
