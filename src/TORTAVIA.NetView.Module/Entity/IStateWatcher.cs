using System;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 需要定时或持续刷新查询实体状态的业务模块控制接口
    /// </summary>
    public interface IStateWatcher :IIDName
    {
        /// <summary>
        /// 标示业务模块是否正处于定时或持续刷新的状态
        /// </summary>
        bool IsWatching { get; }

        /// <summary>
        /// 启动定时或持续刷新查询实体状态
        /// </summary>
        void StartWatch();

        /// <summary>
        /// 停止定时或持续刷新查询实体状态
        /// </summary>
        void StopWatch();

        /// <summary>
        /// 当实体状态发生变化时触发
        /// </summary>
        event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// Raised when watching starts. Listeners can track IsWatching through these events instead
        /// of polling it.
        /// </summary>
        event EventHandler<EventArgs> StartWatched;

        /// <summary>
        /// Raised when watching stops. It pairs with StartWatched.
        /// </summary>
        event EventHandler<EventArgs> StopWatched;
    }
}
