/*
 * Event data that carries a patrol group: one class for a change of selection in the tree and one
 * for entering a group from the list. Each class stores the group as it is given, including null,
 * and offers it only for reading.
 */
using System;

namespace PatrolConfig
{
    /// <summary>
    /// 轮巡组树中选中节点改变；选中根节点时轮巡组为 null
    /// </summary>
    public class SelectPatrolGroupEventArgs : EventArgs
    {
        private PatrolGroup m_PatrolGroup;

        public SelectPatrolGroupEventArgs(PatrolGroup patrolGroup)
        {
            m_PatrolGroup = patrolGroup;
        }

        public PatrolGroup PatrolGroup
        {
            get { return m_PatrolGroup; }
        }
    }

    /// <summary>
    /// 在轮巡组列表中双击进入某个轮巡组
    /// </summary>
    public class EnterPatrolGroupEventArgs : EventArgs
    {
        private PatrolGroup m_PatrolGroup;

        public EnterPatrolGroupEventArgs(PatrolGroup patrolGroup)
        {
            m_PatrolGroup = patrolGroup;
        }

        public PatrolGroup PatrolGroup
        {
            get { return m_PatrolGroup; }
        }
    }
}
