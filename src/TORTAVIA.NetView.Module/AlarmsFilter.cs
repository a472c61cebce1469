/*
 * Keeps a user's alarm filter as a set of fault types and device types, stores it as per-user
 * boolean properties, and tests alarms against it. Load reads one flag per fault in Alarm.Faults
 * and per Device-derived type in Office.SubItemTypes other than DODevice, adding the entries whose
 * flag is true. Save writes a flag for each of the same entries. IsFilter is the per-alarm test,
 * and RaiseFilterChangedEvent refreshes the alarm list before notifying listeners.
 */
using System;
using System.Collections.Generic;

using TORTAVIA.NetView.Proxy;
using System.Collections;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
namespace TORTAVIA.NetView.Module
{
    public class AlarmsFilter:IAlarmsFilter
    {
        public  event EventHandler<EventArgs> FilterChanged;

        private IDNameCollection<FaultType> m_FaultTypes = new IDNameCollection<FaultType>();

        public IDNameCollection<FaultType> FaultTypes
        {
            get { return m_FaultTypes; }
        }
        private TypeSet m_DevicesType = new TypeSet();

        public TypeSet DevicesType
        {
            get { return m_DevicesType; }
        }
        private IList<AlarmLevel> m_Levels = new List<AlarmLevel>();

        public IList<AlarmLevel> Levels
        {
            get { return m_Levels; }
        }

        #region IAlarmFilter 成员
        /// <summary>
        /// 装载配置的过滤
        /// </summary>
        public  void Load()
        {
            bool arg;
            foreach (FaultType faultType in Alarm.Faults)
            {
               
                 // Keys use the fault ID, so a fault with ID 3 reads "Alarms.Filter.FaultType.3".
                 // A missing key yields false, so that fault is not added.
                 arg = ModuleManager.Instance.Context.User.PropertyService.Get<bool>("Alarms.Filter.FaultType." + faultType.ID, false);
                if (arg)
                      FaultTypes.Add(faultType);
            }

            bool a;
            foreach (Type tp in Office.SubItemTypes)
            {
                if ((tp == typeof(Device)) || tp.IsSubclassOf(typeof(Device)))
                {
                    if (tp != typeof(DODevice))
                    {
                         // Device keys use the short type Name, not FullName. The type test here
                         // must match the one in Save, or saved flags would not be read back.
                         a = ModuleManager.Instance.Context.User.PropertyService.Get<bool>("Alarms.Filter.DeviceType." + tp.Name, false);
                        if (a)
                            DevicesType.Add(tp);
                    }
                      
                }
            }
        }

        public  void Save()
        {
            bool exists;
            foreach (FaultType faultType in Alarm.Faults)
            {
                exists = FaultTypes.Contains(faultType); 
                // Save writes false as well as true, so faults removed from FaultTypes are also
                // cleared from the stored settings.
                ModuleManager.Instance.Context.User.PropertyService.Set<bool>("Alarms.Filter.FaultType." + faultType.ID, exists);
            }

            bool arg;
            foreach (Type tp in Office.SubItemTypes)
            {
                if ((tp == typeof(Device)) || tp.IsSubclassOf(typeof(Device)))
                {
                    if (tp != typeof(DODevice))
                    {
                         arg = DevicesType.Contains(tp);
                        ModuleManager.Instance.Context.User.PropertyService.Set<bool>("Alarms.Filter.DeviceType." + tp.Name, arg);
                    }
               
                }
            }
        }

        public  bool IsFilter(Alarm alarm)
        {
            // An alarm matches when either its fault or its device's runtime type is selected.
            // With both sets empty, no alarm matches.
            if (FaultTypes.Contains(alarm.Fault) || DevicesType.Contains(alarm.Device.GetType()))
                return true;
            else
                return false;
        }

        void IAlarmsFilter.RaiseFilterChangedEvent()
        {
            // The alarm list and the module manager are refreshed before FilterChanged fires, so
            // handlers run only after both calls have returned.
            ModuleManager.Instance.Alarms.Refresh();
            ModuleManager.Instance.OnFilterRefreshed();
            if(FilterChanged!=null)
            FilterChanged(this, EventArgs.Empty);
        }

        #endregion
    }
}
