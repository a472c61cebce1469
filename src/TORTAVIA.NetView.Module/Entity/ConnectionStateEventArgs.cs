/*
 * Carries the device whose connection state changed to the handlers of a state-change event. The
 * device is fixed at construction and is read-only afterwards.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 设备通信状态改变事件参数
    /// </summary>
    public class ConnectionStateEventArgs : EventArgs
    {
        private IConnectionState m_Item;

        /// <summary>
        /// 获取通信状态改变的设备
        /// </summary>
        public IConnectionState Item
        {
            get { return m_Item; }
        }

        public ConnectionStateEventArgs(IConnectionState item)
        {
            m_Item = item;
        }
    }
}
