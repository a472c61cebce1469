/*
 * Collects, for one device, its per-fault-type notification mappings, keeping at most one mapping
 * for each fault type. Adding ignores a mapping whose fault type is already present. Removal works
 * either by the mapping object itself or by its fault type.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    public class DeviceAlarmRelation
    {
        private Device m_Device;
        /// <summary>
        /// 设备
        /// </summary>
        public Device Device
        {
            get { return m_Device; }
        }

        private List<AlarmNotifyRelation> m_AlarmRelationCollection = new List<AlarmNotifyRelation>();
        /// <summary>
        /// 报警类型与报警通知处理器映射关系集合
        /// </summary>
        public IList<AlarmNotifyRelation> AlarmRelationCollection
        {
            get { return m_AlarmRelationCollection; }
        }

        public DeviceAlarmRelation(Device Device)
        {
            m_Device = Device;
        }

        /// <summary>
        /// Get-or-create: returns the existing mapping for the fault type, otherwise appends a new
        /// empty one. Repeated calls with the same type therefore share one instance.
        /// </summary>
        private AlarmNotifyRelation GetInstanceForFaultType(FaultType ft)
        {
            foreach (AlarmNotifyRelation item in m_AlarmRelationCollection)
            {
                if (item.FaultType == ft)
                    return item;
            }
            AlarmNotifyRelation notify = new AlarmNotifyRelation(ft);
            m_AlarmRelationCollection.Add(notify);
            return notify;
        }

        public void AddRelation(AlarmNotifyRelation Item)
        {
            // When a mapping for the same fault type already exists, the argument is dropped, and
            // the existing mapping keeps its processors.
            foreach (AlarmNotifyRelation item in m_AlarmRelationCollection)
            {
                if (item.FaultType == Item.FaultType)
                    return;
            }
            m_AlarmRelationCollection.Add(Item);
        }

        public void RemoveRelation(AlarmNotifyRelation Item)
        {
            if (m_AlarmRelationCollection.IndexOf(Item) >= 0)
            {
                m_AlarmRelationCollection.Remove(Item);
            }
        }

        public void RemoveRelation(FaultType FaultType)
        {
            // Only the first matching mapping is removed. Returning at once also ends the
            // enumeration right after the list has changed.
            foreach (AlarmNotifyRelation item in m_AlarmRelationCollection)
            {
                if (item.FaultType == FaultType)
                {
                    m_AlarmRelationCollection.Remove(item);
                    return;
                }
            }
        }
    }
}
