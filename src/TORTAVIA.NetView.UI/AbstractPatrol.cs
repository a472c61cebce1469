using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要：巡检功能基类
    /// </summary>
    public abstract class AbstractPatrol : IPatrol
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="PatrolList">巡检节点集合</param>
        public AbstractPatrol(List<PatrolNode> PatrolList) : this() { m_PatrolList = PatrolList; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractPatrol() { m_PatrolList = new List<PatrolNode>(); }
        /// <summary>
        /// 巡检开始时间
        /// </summary>
        protected DateTime m_StartTime;
        /// <summary>
        /// 依赖某个视频管理器
        /// </summary>
        protected internal ViewPlayManager m_Owner;
        /// <summary>
        /// 依赖某个视频管理器
        /// </summary>
        public ViewPlayManager Owner
        {
            get { return m_Owner; }
            // Only stores the manager; it does not start or stop a tour.
            set
            {
                if (m_Owner != value)
                {
                    m_Owner = value;
                }
            }
        }
        /// <summary>
        /// 已轮循周期
        /// </summary>
        protected long m_PatrolCount;//已巡检次数
        /// <summary>
        /// 名称
        /// </summary>
        protected string m_Name;
        /// <summary>
        /// 巡检节点
        /// </summary>
        protected List<PatrolNode> m_PatrolList;
        /// <summary>
        /// 巡检节点
        /// </summary>
        public IList<PatrolNode> PatrolList { get { return m_PatrolList; } }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { if (m_Name != value) { m_Name = value; } }
        }
        /// <summary>
        /// 巡检开始时间
        /// </summary>
        public DateTime StartTime { get { return m_StartTime; } }
        /// <summary>
        /// 已轮循周期
        /// </summary>
        public long PatrolCount { get { return m_PatrolCount; } }//已巡检次数
        /// <summary>
        /// 是否正在巡检
        /// </summary>
        internal bool m_State;
        /// <summary>
        /// 是否正在巡检
        /// </summary>
        public bool IsPatroling { get { return m_State; } }
        /// <summary>
        /// 概要：事件通知
        /// </summary>
        public event EventHandler<EventArgs> StartedPatrol;
        /// <summary>
        /// 概要：方法 巡检开启后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStartedPatrol(object sender, EventArgs e)
        {
            // The start time, taken as local time, and the running state are set before handlers
            // run, so handlers already see IsPatroling as true.
            m_StartTime = DateTime.Now;
            m_State = true;
            // The event is null when nobody has subscribed.
            if (StartedPatrol != null)
            {
                StartedPatrol(sender, e);
            }
        }
        /// <summary>
        /// 概要：事件通知
        /// </summary>
        public event EventHandler<EventArgs> StopedPatrol;
        /// <summary>
        /// 概要：方法 巡检停止后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStopedPatrol(object sender, EventArgs e)
        {
            // The state is cleared before handlers run, so they see IsPatroling as false.
            m_State = false;
            if (StopedPatrol != null)
            {
                StopedPatrol(sender, e);
            }
        }
        /// <summary>
        /// 概要：事件通知
        /// </summary>
        public event EventHandler<EventArgs> Patroling;
        /// <summary>
        /// 概要：方法 巡检中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnPatroling(object sender, EventArgs e)
        {
            // Only notifies. Nothing here changes PatrolCount or StartTime.
            if (Patroling != null)
            {
                Patroling(sender, e);
            }
        }
        /// <summary>
        /// 概要：开始巡检
        /// </summary>
        /// <returns></returns>
        public abstract bool StartPatrol();
        /// <summary>
        /// 概要：停止巡检
        /// </summary>
        /// <returns></returns>
        public abstract bool StopPatrol();
        /// <summary>
        /// 概要：巡检下一个周期
        /// </summary>
        public abstract void PatrolNextNode();
        /// <summary>
        /// 概要：输出巡检本身名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns null when no name has been set.
            return m_Name;
        }
    }
}
