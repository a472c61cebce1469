/*
 * Exception thrown when a patrol cannot be started; it carries the IntervalPatrol concerned
 * together with a message.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 巡回无法启动时抛出, 带有该巡回
    /// </summary>
    public class PatrolException : Exception
    {
        private IntervalPatrol m_IntervalPatrol;

        public PatrolException(IntervalPatrol Patrol, string Message)
            : base(Message)
        {
            m_IntervalPatrol = Patrol;
        }

        /// <summary>
        /// 无法启动的巡回
        /// </summary>
        public IntervalPatrol IntervalPatrol
        {
            get { return m_IntervalPatrol; }
        }
    }
}
