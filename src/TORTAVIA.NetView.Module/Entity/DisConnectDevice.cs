/*
 * Adds a communication state to Device. ConnectionState is derived first from the alarm list, then
 * from a one-way flag set when an alarm clear has been reported, and finally from an overridable
 * default. State changes are announced both to this device's subscribers and to ModuleManager.
 */
using System;
using TORTAVIA.NetView.Proxy;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 可以告警断链的设备
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.ConnectDeviceUIInfo")]
    public class DisConnectDevice : Device, IConnectionState, IIDName
    {
        /// <summary>
        /// 是否obclient上报过PortDown状态
        /// </summary>
        protected internal bool m_HasAlarmClearRaised = false;

        private EventHandler<ConnectionStateEventArgs> m_ConnectionStateChanged;
        #region IConnectionState 成员

        /// <summary>
        /// 设备的通信状态
        /// </summary>
        /// <returns></returns>
        protected virtual ConnectionState InternalGetConnectionState()
        {
            //和具体的连接状态相关.
            return ConnectionState.Online;
        }

        /// <summary>
        /// 获取设备的通信状态
        /// </summary>
        public virtual ConnectionState ConnectionState
        {
            get
            {
                // Priority order: any alarm whose Fault equals Alarm.DisConnect wins, then a
                // reported alarm clear means Online, and only otherwise is
                // InternalGetConnectionState consulted.
                foreach (Alarm a in this.Alarms)
                {
                    if (a.Fault == Alarm.DisConnect)
                    {
                        return ConnectionState.DisConnection;
                    }
                }

                if (m_HasAlarmClearRaised)
                {
                    return ConnectionState.Online;
                }
                return InternalGetConnectionState();
            }
        }

        /// <summary>
        /// 设备是否已经上报过通信状态.
        /// </summary>
        bool IConnectionState.HasAlarmClearRaised
        {
            // The flag only moves from false to true. Once it is set, every later assignment is
            // ignored, and assigning false while it is still false throws.
            set
            {
                //必须判断当前通信状态，告警优先于获取通信状态.
                if (m_HasAlarmClearRaised)
                {
                    return;
                }
                //如果m_HasLinkUpRaised为false,而value为true,则说明逻辑错误.
                if (!value)
                {
                    throw new TORTAVIAException("不能将设备的是否有过告警上报设值成false。");
                }
                m_HasAlarmClearRaised = value;
            }
        }

        /// <summary>
        /// 触发通信状态改变事件
        /// </summary>
        void IConnectionState.RaiseConnectionStateChanged()
        {
            // Local subscribers run first, then ModuleManager.OnDeviceDisConnected is called on
            // every raise, whatever the new state is.
            EventHandler<ConnectionStateEventArgs> tmp = m_ConnectionStateChanged;
            ConnectionStateEventArgs e = new ConnectionStateEventArgs(this);
            //通知当前设备的监听方.
            if (tmp != null)
            {
                tmp(this, e);
            }

            //通知模块，设备的通信状态被修改了.
            ModuleManager.Instance.OnDeviceDisConnected(e);
        }

        /// <summary>
        /// 通信状态改变事件.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged
        {
            add { m_ConnectionStateChanged += value; }
            remove { m_ConnectionStateChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Initialised to "0"; PlatformDevice treats "0" as Offline and any other value as Online.
        /// </summary>
        protected internal string m_DBState = "0";
    }
}
