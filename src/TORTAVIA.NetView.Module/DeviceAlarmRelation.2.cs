/*
 * Holds one device and its list of per-fault-type notify relations, and serves as the value type
 * of the manager's device dictionary. AddRelation keeps at most one relation for each fault type,
 * compared with ==, and the manager leaves out devices whose list is empty when it saves.
 */
using System.Collections.Generic;

namespace TORTAVIA.NetView.Module
{
    #region Using Directives

    using TORTAVIA.NetView.Module.Entity;

    #endregion

    /// <summary>
    /// 说明:此类完成设备到告警联动之间的映射
    ///		
    /// 备注信息:无
    /// 
    /// </summary>
    public class DeviceAlarmRelation
    {
        /// <summary>
        /// 设备对象
        /// </summary>
        private Device m_Device;

        /// <summary>
        /// 联动类列表
        /// </summary>
        private List<AlarmNotifyRelation> m_AlarmRelationCollection = new List<AlarmNotifyRelation>();
       
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Device">设备</param>
        public DeviceAlarmRelation(Device Device)
        {
            m_Device = Device;
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        public Device Device
        {
            get
            {
                return m_Device;
            }
        }

        /// <summary>
        /// 获取联动类的集合
        /// </summary>
        public IList<AlarmNotifyRelation> AlarmRelationCollection
        {
            get
            {
                return m_AlarmRelationCollection;
            }
        }

        /// <summary>
        /// 添加联动类
        /// </summary>
        /// <param name="Item">联动类</param>
        public void AddRelation(AlarmNotifyRelation Item)
        {
            foreach (AlarmNotifyRelation item in m_AlarmRelationCollection)
            {
                // A relation for a fault type that is already present is ignored rather than
                // replaced, so new processors have to be added to the existing relation.
                if (item.FaultType == Item.FaultType)
                {
                    return;
                }
            }
            m_AlarmRelationCollection.Add(Item);
        }

        /// <summary>
        /// 移除联动类
        /// </summary>
        /// <param name="Item">联动类</param>
        public void RemoveRelation(AlarmNotifyRelation Item)
        {
            if (m_AlarmRelationCollection.IndexOf(Item) >= 0)
            {
                m_AlarmRelationCollection.Remove(Item);
            }
        }

        /// <summary>
        ///  移除联动类
        /// </summary>
        /// <param name="FaultType">告警类型</param>
        public void RemoveRelation(FaultType FaultType)
        {
            foreach (AlarmNotifyRelation item in m_AlarmRelationCollection)
            {
                if (item.FaultType == FaultType)
                {
                    // Returning right after Remove is required, because continuing the foreach
                    // over the changed list would throw; only the first matching relation is
                    // removed.
                    m_AlarmRelationCollection.Remove(item);
                    return;
                }
            }
        }
    }
}
