using System;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 业务服务器上下线状态
    /// </summary>
    public interface IConnectionState :IIDName
    {
        /// <summary>
        /// 业务服务器断线告警
        /// </summary>
        bool HasAlarmClearRaised { set; }

        /// <summary>
        /// 业务服务器上下线状态
        /// </summary>
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Lets callers raise ConnectionStateChanged on demand. HasAlarmClearRaised is write-only
        /// here, so the flag cannot be read back through this interface.
        /// </summary>
        void RaiseConnectionStateChanged();

        /// <summary>
        /// 业务服务器上下线状态变化
        /// </summary>
        event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
    }
}
