/*
 * Pass-through alarm filter: IsFilter returns false for every alarm, and Load and Save do nothing.
 * FilterChanged fires only when RaiseFilterChangedEvent is called through an IAlarmsFilter
 * reference, because that method is implemented explicitly.
 */
using System;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module 
{
    public class DefaultAlarmsFilter : IAlarmsFilter
    {
        #region IAlarmsFilter 成员

        public bool IsFilter(Alarm alarm)
        {
            return false;
        }

        public event EventHandler<EventArgs> FilterChanged;

        void IAlarmsFilter.RaiseFilterChangedEvent()
        {
            EventHandler<EventArgs> handler = this.FilterChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        public void Load()
        {
            
        }

        public void Save()
        {

        }
    }
}
