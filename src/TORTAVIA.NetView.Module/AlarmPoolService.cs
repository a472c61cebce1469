/*
 * Holds alarm raise and clear notifications until the initial alarm load has finished, then
 * replays them in arrival order into ModuleManager.Alarms. Notifications that arrive after the
 * load go straight through. A lock guards the queue and the loaded flag, so each notification
 * either lands in the snapshot that Load takes or is applied directly afterwards. Dispose returns
 * the service to queuing. Alarms without a device or fault are logged and dropped when they are
 * applied.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 告警数据池：服务器推送的告警发生和清除先进入池中，Load之后（登录时的当前告警载入完成后）
    /// 按到达顺序交给ModuleManager.Alarms，之后到达的直接交给它。注销时Dispose清空数据池。
    /// </summary>
    public class AlarmPoolService : IDisposable
    {
        private static AlarmPoolService m_Instance = new AlarmPoolService();

        public static AlarmPoolService Instance
        {
            get { return m_Instance; }
        }

        private readonly object m_Lock = new object();
        /// <summary>
        /// Each entry pairs an alarm with true for raised or false for cleared.
        /// </summary>
        private Queue<KeyValuePair<Alarm, bool>> m_Pool = new Queue<KeyValuePair<Alarm, bool>>();
        private bool m_Loaded;

        private AlarmPoolService()
        {
        }

        /// <summary>
        /// 告警发生
        /// </summary>
        public void AddAlarm(Alarm alarm)
        {
            Put(alarm, true);
        }

        /// <summary>
        /// 告警清除：清除时间为告警中的时间
        /// </summary>
        public void RemoveAlarm(Alarm alarm)
        {
            // The cleared time is set at once, even if the alarm is only queued.
            alarm.CleanedDateTime = alarm.DateTime;
            Put(alarm, false);
        }

        private void Put(Alarm alarm, bool raise)
        {
            lock (m_Lock)
            {
                // Before Load the entry is queued and the method returns inside the lock;
                // afterwards Apply runs outside the lock, so changes to the alarm collection and
                // their handlers do not hold it.
                if (!m_Loaded)
                {
                    m_Pool.Enqueue(new KeyValuePair<Alarm, bool>(alarm, raise));
                    return;
                }
            }
            Apply(alarm, raise);
        }

        private void Apply(Alarm alarm, bool raise)
        {
            // Checked only when the alarm is applied, so such an alarm still sits in the queue
            // until Load.
            if (alarm.Device == null || alarm.Fault == null)
            {
                LoggingService.Warn("告警数据池丢弃了没有设备或故障类型的告警");
                return;
            }
            if (raise)
            {
                ModuleManager.Instance.Alarms.Add(alarm);
            }
            else
            {
                ModuleManager.Instance.Alarms.Remove(alarm);
            }
        }

        /// <summary>
        /// 当前告警载入完成：把池中的告警交给告警集合，之后的告警不再进入池中
        /// </summary>
        public void Load()
        {
            List<KeyValuePair<Alarm, bool>> pending;
            lock (m_Lock)
            {
                m_Loaded = true;
                // The queue is copied and emptied inside the lock and replayed outside it; a
                // second Load therefore replays nothing.
                pending = new List<KeyValuePair<Alarm, bool>>(m_Pool);
                m_Pool.Clear();
            }
            foreach (KeyValuePair<Alarm, bool> item in pending)
            {
                Apply(item.Key, item.Value);
            }
        }

        /// <summary>
        /// 清空数据池，之后到达的告警重新进入池中直到下一次Load
        /// </summary>
        public void Dispose()
        {
            lock (m_Lock)
            {
                // Entries still queued are discarded without being applied, and the singleton
                // stays usable for the next Load.
                m_Loaded = false;
                m_Pool.Clear();
            }
        }
    }

    /// <summary>
    /// 告警同步结果（51417）
    /// </summary>
    public class AlarmSynchronizationEventArgs : EventArgs
    {
        private int m_ClearCount;
        private int m_OccurCount;
        private Device m_Device;

        /// <summary>
        /// 清除的告警数
        /// </summary>
        public int ClearCount
        {
            get { return m_ClearCount; }
            set { m_ClearCount = value; }
        }

        /// <summary>
        /// 发生的告警数
        /// </summary>
        public int OccurCount
        {
            get { return m_OccurCount; }
            set { m_OccurCount = value; }
        }

        public Device Device
        {
            get { return m_Device; }
            set { m_Device = value; }
        }
    }

    /// <summary>
    /// 告警过滤器
    /// </summary>
    public interface IAlarmsFilter
    {
        /// <summary>
        /// 告警是否被过滤掉（不显示）
        /// </summary>
        bool IsFilter(Alarm alarm);

        event EventHandler<EventArgs> FilterChanged;

        void RaiseFilterChangedEvent();

        void Load();

        void Save();
    }
}
