/*
 * Collects exception search conditions as an ordered list of name/value pairs and turns them into
 * an XML request. Add appends pairs, Delete removes matching pairs and clear empties the list.
 * Each read of Protocol calls BuildProtocol, so the XML always reflects the current pairs. Owner
 * holds whoever issued the search so that results can be routed back to it.
 */
using System.Collections.Generic;
using SearchAddIns.Core;
using TORTAVIA.NetView.Proxy;

namespace SearchAddIns.ExceptionsSearch
{
    /// <summary>
    /// 异常查询条件对象，包括设备异常，业务异常；
    /// 属性Protocol是根据查询条件键值对ConditionList填充。
    /// </summary>
    class ExceptionConditions : IConditions
    {
        private object m_Owner;

        /// <summary>
        /// 依据查询条件的键值对创建XML协议。
        /// </summary>
        public string BuildProtocol()
        {
            // At least one Add call, or a non-null ConditionList assignment, must come first.
            // Otherwise m_ConditionList is null and the foreach throws. Every pair becomes one
            // attribute on a single DEVICE_EXCEPTION_QUERY node.
            ProtocolBuilder pb=new ProtocolBuilder("55125");
            ProtocolNode pn = pb.CreateNode("DEVICE_EXCEPTION_QUERY");
            foreach (KeyValuePair<string, string> item in this.m_ConditionList)
            {
                pn.AddAttribute(item.Key,item.Value);
            }
            return pb.GetXML();
        }

        /// <summary>
        /// 实现接口属性Owner返回有调用此条件对象的执行者，
        ///属性主要服务于搜索结果的返回。
        /// </summary>
        public object Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        #region 按查询字段固定实现ConditionList属性，该属性是接口IConditions的实现

        private IList<KeyValuePair<string, string>> m_ConditionList;
        /// <summary>
        /// 按查询字段固定实现ConditionList属性，该属性是接口IConditions的实现。
        /// </summary>
        public IList<KeyValuePair<string, string>> ConditionList
        {
            get { return m_ConditionList; }
            set { m_ConditionList = value; }
        }

        /// <summary>
        /// 添加查询条件,键-值对的形式；
        /// </summary>
        /// <param name="name">查询条件项的名称，如ID，name等</param>
        /// <param name="value">查询条件项的值，按界面的输入</param>
        public void Add(string name, string value)
        {
            // The list is created lazily on the first Add.
            if (m_ConditionList == null)
            {
                m_ConditionList = new List<KeyValuePair<string, string>>();
            }
            // Nothing checks for duplicate names, so adding the same name twice produces two
            // entries.
            KeyValuePair<string, string> keyValuePair = new KeyValuePair<string, string>(name, value);
            m_ConditionList.Add(keyValuePair);
        }
        /// <summary>
        /// 删除指定的查询条件
        /// </summary>
        public void Delete(string name, string value)
        {
            if (m_ConditionList != null)
            {
                // The loop runs backwards so that RemoveAt does not shift entries that are still
                // unvisited. Every pair matching both key and value is removed; for example, two
                // ("ID","5") entries are both deleted.
                for (int i = m_ConditionList.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<string, string> item = m_ConditionList[i];
                    if (item.Key == name && item.Value == value)
                    {
                        m_ConditionList.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// 清理查询条件;
        /// </summary>
        public void clear()
        {
            if(m_ConditionList!=null)
            {
               // The existing list instance is emptied rather than replaced, so a list passed in
               // through ConditionList is cleared as well.
               m_ConditionList.Clear();
            }
           
        }
        #endregion


        #region IConditions 成员
        public string Protocol
        {
            get
            {
                return (this.BuildProtocol());
            }
            // Assigned values are discarded; Protocol is always derived from ConditionList.
            set
            {
            }
        }
        #endregion
    }
}
