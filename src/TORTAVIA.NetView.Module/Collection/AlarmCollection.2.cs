/*
 * Tracks alarms in two lists: the collection itself holds the visible alarms that the filter lets
 * through, and AllAlarms holds every alarm added. Add skips alarms whose Device and Fault are
 * already present, and links visible alarms to their device. Add and Remove update both lists and
 * report changes through ModuleManager and the device. Refresh rebuilds the visible list and every
 * device's alarm list from AllAlarms, so it should run after Filter changes.
 */
using System.Collections.Generic;

using TORTAVIA.NetView.Module.Entity;
namespace TORTAVIA.NetView.Module.Collection
{
	public class AlarmCollection : List<Alarm>, IList<Alarm>, ICollection<Alarm>
	{
		#region -- 홍애잚謹 --

		/// <summary>
		/// When false, Add and Remove still update the lists but raise no events; Refresh never
		/// raises events.
		/// </summary>
		private bool m_IsRaiseEvent = true;
		internal bool IsRaiseEvent
		{
			get
			{
				return m_IsRaiseEvent;
			}
			set
			{
				m_IsRaiseEvent = value;
			}
		}
		#endregion

		#region -- Methods --

		#region IList<Alarm> 냥엥傑

		/// <summary>
		/// This hides List.Add, so a call made through a List&lt;Alarm&gt; reference skips the
		/// duplicate check and the filter.
		/// </summary>
		public new void Add(Alarm item)
		{
			//頓契綾警속柬숭혼밑숩
			foreach (Alarm alarm in this)
			{
				if (alarm.Device == item.Device && alarm.Fault == item.Fault)
				{
					return;
				}
			}

			//쇱흙돗괏경굶
			foreach (Alarm alarm in this.AllAlarms)
			{
				if (alarm.Device == item.Device && alarm.Fault == item.Fault)
				{
					return;
				}
			}

			//쇱흙맡괏경굶
			if (Filter.IsFilter(item) == false)
			{
				// An alarm the filter excludes skips this block but still reaches AllAlarms below,
				// so a later Refresh can show it.
				AlarmEventArgs args = new AlarmEventArgs();
				args.Alarm = item;
				args.State = true;
				args.Alarm.State.Cleaned = false;
				base.Add(item);
				item.Device.Alarms.Add(item);

				if (IsRaiseEvent)
				{
					ModuleManager.Instance.OnAlarmRaised(args);
					item.Device.OnAlarmRaised(args);
				}
			}

			//꿨흙綾톨굶
			this.AllAlarms.Add(item);
		}

		/// <summary>
		/// Matches by Device and Fault, not by reference, and returns true only for a visible
		/// match. A filtered alarm leaves AllAlarms but returns false and raises no event.
		/// </summary>
		public new bool Remove(Alarm item)
		{
			//닒綾神숭혼굶櫓盧땡
			foreach (Alarm alarm in AllAlarms)
			{
				if (alarm.Device == item.Device && alarm.Fault == item.Fault)
				{
					AllAlarms.Remove(alarm);
					// Leaving the loop right after removing avoids the exception foreach throws
					// once the list changes.
					break;
				}
			}
			//닒綾깎黨복뜩柬굶櫓盧땡
			foreach (Alarm alarm in this)
			{
				if (alarm.Device == item.Device && alarm.Fault == item.Fault)
				{
					alarm.Device.Alarms.Remove(alarm);
					base.Remove(alarm);

					if (IsRaiseEvent)
					{
						AlarmEventArgs args = new AlarmEventArgs();
						args.Alarm = alarm;
						args.State = false;
						args.Alarm.State.Cleaned = true;
						item.Device.OnAlarmRaised(args);
						ModuleManager.Instance.OnAlarmRaised(args);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This runs only through an ICollection&lt;Alarm&gt; reference; a direct Clear call uses
		/// List.Clear and leaves AllAlarms unchanged.
		/// </summary>
		void ICollection<Alarm>.Clear()
		{
			m_AllAlarms.Clear();
			base.Clear();
		}

		#endregion

		#region -- 嶠포틉離 --

		private AlarmsFilter m_Filter = new AlarmsFilter();

		/// <summary>
		/// 맡慤숭잚謹
		/// </summary>
		public AlarmsFilter Filter
		{
			get { return m_Filter; }
			set { m_Filter = value; }
		}
		#endregion

		List<Alarm> m_AllAlarms = new List<Alarm>();
		/// <summary>
		/// 杰唐綾톨
		/// </summary>
		internal IList<Alarm> AllAlarms
		{
			get { return m_AllAlarms; }
		}

		/// <summary>
		/// 뫘劤밋못돨綾
		/// </summary>
		internal void Refresh()
		{
			//헙왯杰唐綾깎鍋돨못돨曲旗
			IDNameCollection<Device> devices = ModuleManager.Instance.GetAllItems<Device>();
			foreach (Device device in devices)
			{
				device.Alarms.Clear();
			}

			//헙왯GIS寮櫓냥塘離밋綾窟
			base.Clear();

			// Visible order follows the order in AllAlarms.
			foreach (Alarm alarm in AllAlarms)
			{
				if (Filter.IsFilter(alarm) == false)
				{
					base.Add(alarm);
					alarm.Device.Alarms.Add(alarm);
				}
			}
		}
		#endregion

	}
}
