/*
 * Ties one fault type to the notify processors that run when that fault occurs, and Add allows at
 * most one processor of each concrete type. The list is exposed live through Processors, which
 * Save and Notify iterate and which callers can also change directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 说明:此类完成告警类型到联动响应类的映射
    ///		
    /// 备注信息:无
    /// </summary>
    public class AlarmNotifyRelation
    {
        /// <summary>
        /// 告警类型
        /// </summary>
        private FaultType m_FaultType;

        /// <summary>
        /// 得到告警类型
        /// </summary>
        public FaultType FaultType
        {
            get
            {
                return m_FaultType;
            }
        }

        /// <summary>
        /// 响应类列表
        /// </summary>
        private List<ILinkageNotify> m_Processors = new List<ILinkageNotify>();

        /// <summary>
        /// 得到响应类列表
        /// </summary>
        public IList<ILinkageNotify> Processors
        {
            get
            {
                return m_Processors;
            }
        }

        public AlarmNotifyRelation(FaultType AlarmFaultType)
        {
            m_FaultType = AlarmFaultType;
        }

        /// <summary>
        /// 添加响应类
        /// </summary>
        /// <param name="Notify"> 响应类</param> 
        public void Add(ILinkageNotify Notify)
        {
            foreach (ILinkageNotify n in m_Processors)
            {
                // Types are compared, not instances, so a second notify of a type that is already
                // present is dropped even if its settings differ.
                if (n.GetType() == Notify.GetType())
                {
                    return; //已经存在
                }
            }
            m_Processors.Add(Notify);
        }

        /// <summary>
        /// 移除响应类
        /// </summary>
        /// <param name="Notify"> 响应类</param>    
        public void Remove(ILinkageNotify Notify)
        {
            if (m_Processors.IndexOf(Notify) >= 0)
            {
                m_Processors.Remove(Notify);
            }
        }

        /// <summary>
        /// 移除响应类
        /// </summary>
        /// <param name="Register"> 添加ILinkageNotifyRegister类</param>      
        public void Remove(ILinkageNotifyRegister Register)
        {
            for (int i = 0; i < m_Processors.Count; i++)
            {
                ILinkageNotify temp = m_Processors[i];
                // A register is matched by the runtime type of a new notify it creates on each
                // pass; only the first processor of that type is removed, and returning right
                // after Remove stops the loop from going on over the changed list.
                if (temp.GetType() == Register.GetLinkageNotify().GetType())
                {
                    m_Processors.Remove(temp);
                    return;
                }
            }
        }
    }
}
