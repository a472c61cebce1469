/*
 * Keeps the list of IPatrol patrol tasks that belong to one ViewPlayManager. Add gives a patrol
 * the owner and refuses duplicates, and Remove stops a patrol before dropping it. StopAll stops
 * every patrol, logging any that fail, and RemoveStopped prunes those no longer patrolling.
 * Patrolors returns the list itself, so changes made through it bypass these steps.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 巡航管理器
    /// </summary>
    class PatrolManager
    {
        #region 构造方法
        /// <summary>
        /// The chained constructor runs first, so m_Patrols exists before AddRange. Patrols passed
        /// here keep their current Owner, and duplicates among them are not filtered.
        /// </summary>
        internal PatrolManager(List<IPatrol> Patrols, ViewPlayManager Owner)
            : this(Owner)
        {
            m_Patrols.AddRange(Patrols);
        }
        internal PatrolManager(ViewPlayManager Owner)
        {
            m_Owner = Owner;
            m_Patrols = new List<IPatrol>();
        }
        #endregion
        #region 私有成员
        private List<IPatrol> m_Patrols;
        #endregion
        /// <summary>
        /// 移除已经巡航停止的巡航器
        /// </summary>
        public void RemoveStopped()
        {
            // Walks backwards so that removing an entry does not shift entries that have not been
            // checked yet.
            for (int i = m_Patrols.Count - 1; i >= 0; i--)
            {
                if (!m_Patrols[i].IsPatroling)
                {
                    m_Patrols.Remove(m_Patrols[i]);
                }
            }
        }
        /// <summary>
        /// 增加一个巡航器
        /// </summary>
        /// <param name="Item"></param>
        public bool Add(IPatrol Item)
        {
            if (m_Patrols != null)
            {
                // An item already in the list makes Add return false, and the item's Owner is left
                // as it was.
                if (m_Patrols.IndexOf(Item) == -1)
                {
                    Item.Owner = m_Owner;
                    m_Patrols.Add(Item);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 移除一个巡航器
        /// </summary>
        /// <param name="Item">巡航器</param>
        public bool Remove(IPatrol Item)
        {
            if (m_Patrols != null)
            {
                // The patrol is stopped even if it is not in the list; in that case Remove returns
                // false.
                Item.StopPatrol();
                return m_Patrols.Remove(Item);
            }
            return false;
        }

        /// <summary>
        /// Owner handed to every patrol accepted by Add.
        /// </summary>
        internal ViewPlayManager m_Owner;

        /// <summary>
        /// 停止所有巡航任务
        /// </summary>
        public void StopAll()
        {
            // A failing StopPatrol is logged and the loop goes on to the rest. The list itself is
            // not changed, so stopped patrols stay until RemoveStopped runs.
            foreach (IPatrol ip in m_Patrols)
            {
                try
                {
                    ip.StopPatrol();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }
        /// <summary>
        /// 巡航器列表
        /// </summary>
        public System.Collections.Generic.IList<IPatrol> Patrolors
        {
            get { return m_Patrols; }
        }
    }
}
