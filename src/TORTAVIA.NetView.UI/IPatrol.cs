using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 轮询接口
    /// </summary>
    public interface IPatrol
    {
        /// <summary>
        /// StartedPatrol and StopedPatrol bracket a patrol. Patroling relates to its steps through
        /// PatrolList.
        /// </summary>
        event EventHandler<EventArgs> StartedPatrol;
        event EventHandler<EventArgs> StopedPatrol;
        event EventHandler<EventArgs> Patroling;

        /// <summary>
        /// Settable, so a patrol can be attached to a manager after it is created.
        /// </summary>
        ViewPlayManager Owner { get; set; }

        /// <summary>
        /// 轮询队列
        /// </summary>
        IList<PatrolNode> PatrolList { get; }

        string Name { get; set; }

        /// <summary>
        /// 用于表示是否正在巡航
        /// </summary>
        bool IsPatroling { get; }

        /// <summary>
        /// 开启巡航
        /// </summary>
        /// <returns></returns>
        bool StartPatrol();

        /// <summary>
        /// 关闭巡航
        /// </summary>
        /// <returns></returns>
        bool StopPatrol();

        /// <summary>
        /// 轮询下一个节点
        /// </summary>
        void PatrolNextNode();

    }
}
