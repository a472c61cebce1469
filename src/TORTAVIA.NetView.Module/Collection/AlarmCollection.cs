/*
 * Keeps two views of alarms. AllAlarms holds every distinct alarm received, keyed by its Device
 * and Fault pair. The list itself holds only the alarms the Filter lets through, and each of those
 * is also added to its Device's own Alarms list. Add and Remove keep all of these in step and,
 * unless IsRaiseEvent is false, report the change to ModuleManager and to the device; Refresh
 * rebuilds the visible views after the filter changes.
 */
using System.Collections.Generic;
using System.Collections;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module.Collection
{
	/// <summary>
	/// Because IList&lt;Alarm&gt; is redeclared, calls through IList&lt;Alarm&gt; or
	/// ICollection&lt;Alarm&gt; reach the Add, Remove and Clear below, while calls through a
	/// List&lt;Alarm&gt; reference reach the base methods and skip the filter, device lists and
	/// events.
	/// </summary>
	public class AlarmCollection : List<Alarm>, IList<Alarm>
	{
		internal bool IsRaiseEvent
		{
            get { return m_IsRaiseEvent; }
            set { m_IsRaiseEvent = value; }
		}
        /// <summary>
        /// Defaults to true; when false, Add and Remove still update every list but raise no
        /// events.
        /// </summary>
        private bool m_IsRaiseEvent = true;

        #region IList<Alarm> 成员

        public new void Add(Alarm item)
        {
            foreach (Alarm temp in this)
            {
                if (temp.Device == item.Device && temp.Fault == item.Fault)
                {
                    return;
                }
            }
            // An alarm already held, even a filtered one, is dropped silently, so a repeated
            // report of the same device fault changes nothing.
            foreach (Alarm alarm in AllAlarms)
            {
                if (alarm.Device == item.Device && alarm.Fault == item.Fault)
                {
                    return;
                }
            }
            // Stored before filtering so that a hidden alarm can appear later through Refresh.
            AllAlarms.Add(item);
            
            if (!Filter.IsFilter(item))
            {
                AlarmEventArgs args = new AlarmEventArgs();
                args.Alarm = item;
                args.State = true;
                args.Alarm.State.Cleaned = false;
                base.Add(item);
                item.Device.Alarms.Add(item);
                if(IsRaiseEvent)
                {
                    ModuleManager.Instance.OnAlarmRaised(args);
                    item.Device.OnAlarmRaised(args);
                } 
            }
        }

        public new bool Remove(Alarm item)
        {
            foreach (Alarm alarm in AllAlarms)
            {
                if (alarm.Device == item.Device && alarm.Fault == item.Fault)
                {
                    AllAlarms.Remove(alarm);
                    // Leaving the loop right after the removal avoids enumerating a list that has
                    // changed, which would throw.
                    break;
                }
            }
            foreach (Alarm temp in this)
            {
                if (temp.Device == item.Device && temp.Fault == item.Fault)
                {
                    temp.Device.Alarms.Remove(temp);
                    base.Remove(temp);
                    if (IsRaiseEvent)
                    {
                        AlarmEventArgs args = new AlarmEventArgs();
                        args.Alarm = temp;
                        args.State = false;
                        // The event carries the stored instance, with the clearing time copied
                        // from the argument.
                        args.Alarm.CleanedDateTime = item.CleanedDateTime;
                        args.Alarm.State.Cleaned = true;
                        item.Device.OnAlarmRaised(args);
                        ModuleManager.Instance.OnAlarmRaised(args);//设备告警事件上报到系统。避免事件多次执行
                    }
                    return true;
                }
            }
            // Also reached when the alarm existed only in AllAlarms because it was filtered out:
            // it is removed there, but false is returned.
            return false;
        }

        void ICollection<Alarm>.Clear()
        {
            m_AllAlarms.Clear();
            base.Clear();
        }

        #endregion

        #region  属性

        /// <summary> 
        /// 告警过滤器
        /// </summary>
        public AlarmsFilter Filter
        {
            get { return m_Filter; }
            set { m_Filter = value; }
        }
        private AlarmsFilter m_Filter = new AlarmsFilter();

        /// <summary>
        /// 保存所有的告警
        /// </summary>
        internal IList<Alarm> AllAlarms
        {
            get { return m_AllAlarms; }
        }
        private IList<Alarm> m_AllAlarms = new List<Alarm>();

        #endregion

        /// <summary>
        /// 根据过滤器对象中过滤条件，重新组织内容
        /// </summary>
        internal void Refresh()
        {
            // Raises no events; every device's list is emptied first, then the alarms passing the
            // current filter are re-added in AllAlarms order.
            IDNameCollection<Device> devices = ModuleManager.Instance.GetAllItems<Device>();
            foreach (Device device in devices)
            {
                device.Alarms.Clear();
            }
            base.Clear();
            foreach (Alarm alarm in AllAlarms)
            {
                if (!Filter.IsFilter(alarm))
                {
                    base.Add(alarm);
                    alarm.Device.Alarms.Add(alarm);
                }
            }
        }
    }
}
