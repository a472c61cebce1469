/*
 * Decides which alarms stay in a shared, static display list, using one of three interchangeable
 * show rules that each answer CanShow for an alarm. Init reads the stored mode and hold time,
 * picks the matching rule from those built by the add-in tree, fills the list from ModuleManager's
 * current alarms and subscribes to its events. Raised and affirmed alarms then pass through
 * ProcessAlarm, which adds or removes them by device and fault. Filter refreshes and route
 * refreshes rebuild the list, and logout unsubscribes and empties it. While the hold-on rule is
 * active, a Windows Forms timer rechecks the list and raises OnTimerRemoveAlarm for each alarm it
 * drops.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace Alarms
{
    /// <summary>
    /// 告警状态改变消失：告警清除状态改变后，结束显示；
    /// 告警清除后停留XX分钟：告警清除后，停留XX分钟后消失；
    /// 告警清除并告警过滤后消失：根据过滤方式，告警被证实或过滤掉后结束显示。
    /// 按照过滤器可以继续进行扩展
    /// 
    /// 刷新一次，告警会有多次变化，过滤方式有多种形式： 
    /// 1 告警状态改变消失：告警清除状态改变后，结束显示；
    /// 
    /// 2 告警清除后停留XX分钟：告警清除后，停留XX分钟后消失；
    /// 
    /// 3 告警清除并告警确认后消失：根据过滤方式，告警被证实或过滤掉后结束显示。
    /// 根据接口定义，告警被证实或过滤掉后，客户端将被通知，这个时候客户端删除相关消失的告警。
    /// 按照过滤器可以继续进行扩展 
    /// 
    /// 注1：在第一种方式中，关于告警状态改变消失的触发，需要明确是经过北向过滤器，
    /// 还是客户端的告警等级过滤后才触发消失。
    /// 一旦仅仅是告警状态的改变，并没有被告警过滤器过滤掉，那么将不触发消失消息的广播
    /// 统一由方法AlarmListShowFilterService.ProcessAlarm(Alarm a)进行处理。
    /// 它接受来自ModuleManager分发的AlarmRaised、AlarmAffirmed这2个事件消息。
    /// 注2：在第二种方式中（告警清除后停留XX分钟消失方式），需要进行分钟定时检查，
    /// 有没有到达超时时间的告警，需要消失。
    /// 
    /// </summary>
    internal class DisappearAfterCleaned:ICanShow
    {
        #region IAlarmsFilter 成员

        /// <summary>
        /// GetFilterInstanceByID matches this against the stored AlarmListFilter.Mode value, so
        /// mode "0" selects this rule.
        /// </summary>
        public string ID
        {
            get { return "0"; }
        }

        public string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.Disappear1"); }
        }

        /// <summary>
        /// Shows an alarm only while it is not cleared; affirmation plays no part, so a cleared
        /// alarm is hidden at once.
        /// </summary>
        public bool CanShow(Alarm a)
        {
            return !a.State.Cleaned;
        }
        #endregion
    }

    /// <summary>
    /// Keeps a cleared alarm visible for HoldOnTime minutes after its clear time unless it has been
    /// affirmed; the service's timer re-evaluates shown alarms so that expired ones are removed.
    /// </summary>
    internal class HoldOnAfterCleaned:ICanShow
    {
        /// <summary>
        /// Minutes a cleared alarm stays shown, set from AlarmListFilter.Time in LoadConfig; zero
        /// or a negative value hides cleared alarms at once.
        /// </summary>
        private int m_HoldOnTime;

        public int HoldOnTime
        {
            get { return m_HoldOnTime; }
            set { m_HoldOnTime = value; }
        }
        #region IAlarmsFilter 成员

        public string ID
        {
            get { return "1"; }
        }

        public string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.Disappear2"); }
        }

        public bool CanShow(Alarm a)
        {
            if (!a.State.Cleaned)
            {
                return true;
            }
            // An affirmed cleared alarm leaves immediately, without waiting out the hold time.
            if (a.State.Affirmed)
            {
                return false;
            }
            // Elapsed minutes since CleanedDateTime by the local clock; with HoldOnTime 5, an
            // alarm cleared 4.5 minutes ago gives 4.5 < 5 and stays, and at 5.0 it is hidden.
            double totalMinutes = DateTime.Now.Subtract(a.CleanedDateTime).TotalMinutes;
            return m_HoldOnTime>0 && totalMinutes < m_HoldOnTime;
        }
        #endregion
    }

    /// <summary>
    /// Hides an alarm only once it is both cleared and affirmed; either condition alone keeps it
    /// shown.
    /// </summary>
    internal class DisappearAfterConfirmed:ICanShow
    {
        #region IAlarmsFilter 成员

        public string ID
        {
            get { return "2"; }
        }

        public string Name
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.Disappear3"); }
        }

        public bool CanShow(Alarm a)
        {
            return !a.State.Affirmed || !a.State.Cleaned;
        }
        #endregion
    }

    /// <summary>
    /// 订阅ModuleManager的AlarmRaised，AlarmAffirmed事件后，调用当前过滤器的
    /// CanShow方法来决定是否需要进行显示和消失。
    /// 显示的告警集合串：IList AlarmList
    /// </summary>
    public class AlarmListShowFilterService
    {
        /// <summary>
        /// LoadConfig runs first so that the current rule is set before any event is judged;
        /// LoadAlarms then adds every alarm ModuleManager holds without passing it through CanShow.
        /// </summary>
        public static void Init()
        {
            LoadConfig();
            LoadAlarms();
           
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            ModuleManager.Instance.AlarmAffirmed += new EventHandler<AlarmEventArgs>(Instance_AlarmAffirmed);
            ModuleManager.Instance.FilterRefreshed += new EventHandler<EventArgs>(Instance_FilterRefreshed);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            ModuleManager.Instance.RouteDeviceRefrsh += new EventHandler<RouteEventArgs>(Instance_RouteDeviceRefrsh);
         }

        

        /// <summary>
        /// A route or device refresh discards the shown list and reloads ModuleManager's full alarm
        /// set, unfiltered.
        /// </summary>
        static void Instance_RouteDeviceRefrsh(object sender, RouteEventArgs e)
        {
            m_AlarmList.Clear();
            LoadAlarms();
        }

        
        /// <summary>
        /// Raised and affirmed alarms share one path: ProcessAlarm adds or removes them according
        /// to the current rule.
        /// </summary>
        static void Instance_AlarmRaised(object sender, AlarmEventArgs e)
        {
            ProcessAlarm(e.Alarm);
        }

        static void Instance_AlarmAffirmed(object sender, AlarmEventArgs e)
        {
            ProcessAlarm(e.Alarm);
        }

        /// <summary>
        /// A filter refresh rebuilds the list in the same way as a route refresh.
        /// </summary>
        static void Instance_FilterRefreshed(object sender, EventArgs e)
        {
            m_AlarmList.Clear();
            LoadAlarms();
        }

        /// <summary>
        /// Appends without checking for duplicates, so each caller empties m_AlarmList first.
        /// </summary>
        static void LoadAlarms()
        {
            foreach (Alarm a in ModuleManager.Instance.Alarms)
            {
                m_AlarmList.Add(a);
            }
            LoggingService.Debug("登陆后，AlarmListShowFilterService获取的告警数目为： " + m_AlarmList.Count.ToString());
        }

        

        /// <summary>
        /// Undoes Init: detaches each handler, drops OnFilterChanged subscribers and empties both
        /// the filter cache and the shown list, so the next AllFilter read rebuilds the filters
        /// from the add-in tree. The timer and OnTimerRemoveAlarm are not touched here.
        /// </summary>
        static void Instance_Logouted(object sender, EventArgs e)
        {
            ModuleManager.Instance.AlarmRaised -= new EventHandler<AlarmEventArgs>(Instance_AlarmRaised);
            ModuleManager.Instance.AlarmAffirmed -= new EventHandler<AlarmEventArgs>(Instance_AlarmAffirmed);
            ModuleManager.Instance.FilterRefreshed -= new EventHandler<EventArgs>(Instance_FilterRefreshed);
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            ModuleManager.Instance.RouteDeviceRefrsh -= new EventHandler<RouteEventArgs>(Instance_RouteDeviceRefrsh);

            OnFilterChanged = null;
            m_AllFilter.Clear();
            m_AlarmList.Clear();
            
        }

       

        /// <summary>
        /// Mode defaults to "0" and hold time to 0. An unknown mode leaves the default
        /// DisappearAfterCleaned rule in place and the timer unchanged. The hold time is written
        /// into the HoldOnAfterCleaned instance cached in AllFilter, and the timer runs only for
        /// that rule.
        /// </summary>
        static void LoadConfig()
        {
            string smode = PropertyService.Get<string>("AlarmListFilter.Mode", "0");
            int holdOnTime = PropertyService.Get<int>("AlarmListFilter.Time", 0);
            ICanShow filter = GetFilterInstanceByID(smode);
            if (filter != null)
            {
                if (filter is HoldOnAfterCleaned)
                {
                    (filter as HoldOnAfterCleaned).HoldOnTime = holdOnTime;
                }
                m_CurrentFilter = filter;
                if (m_CurrentFilter is HoldOnAfterCleaned)
                {
                    StartTimer();
                }
                else
                {
                    StopTimer();
                }
            }
        }

        /// <summary>
        /// Linear search of AllFilter by ID string; returns the first match, or null when none
        /// matches.
        /// </summary>
        private static ICanShow GetFilterInstanceByID(string id)
        {
            foreach (ICanShow filter in AllFilter)
            {
                if (id == filter.ID)
                {
                    return filter;
                }
            }
            return null;
        }

        /// <summary>
        /// Filled lazily from the add-in tree path /Zxvnms/AlarmsListFilter whenever it is read
        /// while empty, skipping entries already present; later reads return the same instances, so
        /// settings such as HoldOnTime persist on them.
        /// </summary>
        public static IList<ICanShow> AllFilter
        {
            get
            {
                if (m_AllFilter.Count <= 0)
                {
                    foreach (ICanShow filter in AddInTree.BuildItems<ICanShow>("/Zxvnms/AlarmsListFilter", null))
                    {
                        if (!m_AllFilter.Contains(filter))
                        {
                            m_AllFilter.Add(filter);
                        }
                    }
                }
                return m_AllFilter;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see every later add and remove.
        /// </summary>
        public static IList<Alarm> AlarmList
        {
            get { return m_AlarmList; }
        }


        /// <summary>
        /// 使用当前的告警显示过滤器来处理传入的告警，并返回是否显示。
        /// 如果可以显示，则刷新显示的告警集合串 IList AlarmList。
        /// </summary>
        /// <param name="a">被盘点的告警。</param>
        /// <returns>决定该告警是否显示。</returns>
        public static bool ProcessAlarm(Alarm a)
        {
            // Under DisappearAfterCleaned, a cleared alarm whose device and fault match a shown
            // one removes that shown entry, and an uncleared alarm not yet shown is added. A match
            // that may still be shown keeps the old object rather than replacing it with a.
            bool can_show = m_CurrentFilter.CanShow(a);
            Alarm old = GetInstance(a);
            if (can_show)
            {
                if (old == null)
                {
                    m_AlarmList.Add(a);
                }
            }
            else
            {
                if (old != null)
                {
                    m_AlarmList.Remove(old);
                }
            }
            return can_show;
        }

        /// <summary>
        /// Two alarms count as the same when both Device and Fault compare equal with ==, so a new
        /// Alarm object for a known pair finds the existing entry.
        /// </summary>
        private static Alarm GetInstance(Alarm a)
        {
            foreach (Alarm alarm in m_AlarmList)
            {
                if (alarm.Device == a.Device && alarm.Fault == a.Fault)
                {
                    return alarm;
                }
            }
            return null;
        }

        /// <summary>
        /// 告警显示过滤器切换时触发。
        /// </summary>
        public static event EventHandler OnFilterChanged;
        /// <summary>
        /// 计时器去除事件。
        /// </summary>
        public static event EventHandler<AlarmEventArgs> OnTimerRemoveAlarm;

        /// <summary>
        /// Creates the timer and attaches m_Timer_Tick only once, so repeated calls add no extra
        /// handlers. It then enables the timer if stopped, giving a tick about every 600
        /// milliseconds.
        /// </summary>
        static void StartTimer()
        {
            if (m_Timer == null)
            {
                m_Timer = new System.Windows.Forms.Timer();
                m_Timer.Interval = 600;
                m_Timer.Tick += new EventHandler(m_Timer_Tick);                
            }
            if (!(m_Timer.Enabled))
            {
                m_Timer.Enabled = true;
                LoggingService.Debug("StartTimer for AlarmListShowFilterService.");

            }
        }

        /// <summary>
        /// Does nothing when the timer was never created or is already stopped.
        /// </summary>
        static void StopTimer()
        {
            if (m_Timer != null)
            {
                if ((m_Timer.Enabled))
                {
                    m_Timer.Enabled = false;
                    LoggingService.Debug("StopTimer for AlarmListShowFilterService.");
                }
            }
        }

        /// <summary>
        /// Copies the list under a lock and then re-runs the current rule on that snapshot, so
        /// removing items does not disturb the enumeration. Each alarm that now fails is removed
        /// and reported through OnTimerRemoveAlarm with a null sender.
        /// </summary>
        static void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_AlarmList.Count > 0)
            {
                Alarm[] a = null;
                lock (m_AlarmList)
                {
                    a = new Alarm[m_AlarmList.Count];
                    m_AlarmList.CopyTo(a, 0);
                }
                foreach(Alarm alarm in a)
                {
                    if (!m_CurrentFilter.CanShow(alarm))
                    {
                        m_AlarmList.Remove(alarm);
                        if (OnTimerRemoveAlarm != null)
                        {
                            TORTAVIA.NetView.Module.AlarmEventArgs args = new TORTAVIA.NetView.Module.AlarmEventArgs();
                            args.Alarm = alarm;
                            OnTimerRemoveAlarm(null, args);
                        }
                    }
                }
            }

        }

        public static ICanShow CurrentFilter
        {
            get { return AlarmListShowFilterService.m_CurrentFilter; }
            // A null value is ignored. A different ID, or any HoldOnAfterCleaned even with the
            // same ID, refilters the list and saves the mode and, for that rule, its hold time, so
            // a new hold time takes effect by assigning the same rule again. The timer is then
            // matched to whichever rule is current.
            set 
            {
                if (value == null)
                {
                   return;
                }
                if (value.ID != m_CurrentFilter.ID || value is HoldOnAfterCleaned)
                {
                    ResetAlarmList(value);
                    if (OnFilterChanged != null)
                    {
                        // Handlers run while m_CurrentFilter still holds the old rule, although
                        // the list already reflects the new one.
                        OnFilterChanged(null, EventArgs.Empty);
                    }
                    m_CurrentFilter = value;
                    LoggingService.Debug("AlarmListShowFilterService Change To: " + value.Name);
                    //保存配置
                    PropertyService.Set<string>("AlarmListFilter.Mode", m_CurrentFilter.ID);
                    if (m_CurrentFilter is HoldOnAfterCleaned)
                    {
                        PropertyService.Set<int>("AlarmListFilter.Time", (m_CurrentFilter as HoldOnAfterCleaned).HoldOnTime);
                    }
                }

                if (m_CurrentFilter is HoldOnAfterCleaned)
                {
                    StartTimer();
                }
                else
                {
                    StopTimer();
                }
            }
        }

        /// <summary>
        /// 切换过滤器，需要清空原集合，同时重新构建新集合。
        /// </summary>
        /// <param name="filter"></param>
        private static void ResetAlarmList(ICanShow filter)
        {
            // Keeps only the alarms the new rule accepts and never adds any, so alarms hidden
            // under an earlier rule do not come back here.
            if (m_AlarmList.Count > 0)
            {
                Alarm[] a = new Alarm[m_AlarmList.Count];
                m_AlarmList.CopyTo(a, 0);
                m_AlarmList.Clear();
                foreach (Alarm b in a)
                {
                    if (filter.CanShow(b))
                    {
                        m_AlarmList.Add(b);
                    }
                }
            }
            LoggingService.Debug("更换告警显示过滤方案后，符合条件的告警数目为： " + m_AlarmList.Count.ToString());
        }

        //所有的Filter组件
        private static IList<ICanShow> m_AllFilter = new List<ICanShow>();        
        //AlarmListShowFilterService内部已经显示的告警集合
        private static IList<Alarm> m_AlarmList=new List<Alarm>();

        //组件默认值设置为DisappearAfterCleaned
        private static ICanShow m_CurrentFilter = new DisappearAfterCleaned();
        /// <summary>
        /// Null until the first StartTimer call, then reused across later starts and stops.
        /// </summary>
        private static System.Windows.Forms.Timer m_Timer = null;
    }
}
