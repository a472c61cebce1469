/*
 * Carries the subject of an alarm linkage event, either a device or an alarm processor, together
 * with the alarm event that goes with it.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 报警处理器索引项
    /// 
    /// 索引项可以是设备，可以是报警处理器。
    /// 如果索引项是设备，AlarmEvent中还包含具体报警。
    /// 如果索引项是报警处理器。AlarmEvent属性为null。
    /// 
    /// </summary>
    public class AlarmLinkageEventArgs : EventArgs
    {
        private IIDName m_LinkageItem;
        public IIDName LinkageItem
        {
            get { return m_LinkageItem; }
        }

        private EventArgs m_AlarmEvent;
        public EventArgs AlarmEvent
        {
            get { return m_AlarmEvent; }
        }

        /// <summary>
        /// Both values are stored as given, with no checks, and cannot change afterwards because
        /// the properties have no setters.
        /// </summary>
        public AlarmLinkageEventArgs(IIDName item, EventArgs alarm)
        {
            m_LinkageItem = item;
            m_AlarmEvent = alarm;
        }
    }

}
