/*
 * Event data pairing an Alarm with a boolean State; both are plain settable properties, so the
 * code raising the event fills them in after construction.
 */
namespace TORTAVIA.NetView.Module
{
    using System;

    public class AlarmEventArgs : EventArgs
    {
        private Alarm m_Alarm;
        private bool m_State;

        public Alarm Alarm
        {
            get { return m_Alarm; }
            set { m_Alarm = value; }
        }
        
        public bool State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
            }
        }

        /// <summary>
        /// 事件来自告警确认（而非告警产生或清除）
        /// </summary>
        public bool IsConfirmAction { get; set; }
    }
}
