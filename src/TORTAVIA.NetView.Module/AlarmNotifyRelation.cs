/*
 * Maps one fault type to the notification processors that handle it, keeping at most one processor
 * of each runtime class. Add and remove work on this object's processor list. A lookup by type
 * falls back to the processors offered by the registers that AlarmLinkageService exposes.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 报警类型——报警通知处理器映射关系
    /// </summary>
    public class AlarmNotifyRelation
    {
        private FaultType m_FaultType;
        /// <summary>
        /// 报警类型
        /// </summary>
        public FaultType FaultType
        {
            get { return m_FaultType; }
        }

        private List<ILinkageNotify> m_Processors = new List<ILinkageNotify>();
        /// <summary>
        /// 报警通知处理器
        /// </summary>
        public IList<ILinkageNotify> Processors
        {
            get { return m_Processors; }
        }

        public AlarmNotifyRelation(FaultType AlarmFaultType)
        {
            m_FaultType = AlarmFaultType;
        }

        public void Add(ILinkageNotify Notify)
        {
            // Duplicates are found by runtime type, not by reference, so a second instance of a
            // class already in the list is silently ignored.
            foreach (ILinkageNotify item in m_Processors)
            {
                // 如果已经添加当前处理器，则不执行任何操作
                if (item.GetType() == Notify.GetType())
                    return;
            }
            m_Processors.Add(Notify);
        }

        public void Remove(ILinkageNotify Notify)
        {
            if (m_Processors.IndexOf(Notify) >= 0)
            {
                m_Processors.Remove(Notify);
            }
        }

        public void Remove(ILinkageNotifyRegister Register)
        {
            // Removes the first listed processor whose class matches the one the register
            // produces. The loop returns right after the removal.
            foreach (ILinkageNotify item in m_Processors)
            {
                if (item.GetType() == Register.GetLinkageNotify().GetType())
                {
                    m_Processors.Remove(item);
                    return;
                }
            }
        }

        public ILinkageNotify GetInstanceByType(Type t)
        {
            foreach (ILinkageNotify item in m_Processors)
            {
                if (item.GetType() == t)
                    return item;
            }

            // When no listed processor matches, the registers are asked instead. The instance they
            // return is handed back without being added to this list. A null result means neither
            // source has the type.
            foreach (ILinkageNotifyRegister item in AlarmLinkageService.Registers)
            {
                ILinkageNotify notify = item.GetLinkageNotify();
                if (notify.GetType() == t)
                    return notify;
            }

            return null;
        }
    }
}
