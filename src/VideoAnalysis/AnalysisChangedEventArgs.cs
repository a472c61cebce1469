/*
 * Event data that carries the IAnalysis instance an algorithm-changed event refers to; the
 * constructor sets it and handlers may replace it.
 */
using System;

namespace VideoAnalysis
{
    /// <summary>
    /// 事件类：算法类已经变化
    /// </summary>
    public class AnalysisChangedEventArgs : EventArgs
    {
        private IAnalysis m_Analysis;

        /// <summary>
        /// 分析类
        /// </summary>
        public IAnalysis Analysis
        {
            get { return m_Analysis; }
            set { m_Analysis = value; }
        }

        public AnalysisChangedEventArgs(IAnalysis a)
        {
            this.m_Analysis = a;
        }
    }
}
