/*
 * Base class for conditions that turn an ordered list of name/value pairs into one request.
 * Subclasses name only the protocol number and the node, and reading Protocol builds the XML with
 * each pair as an attribute of that node. Pairs keep their insertion order, and Add accepts
 * duplicates.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 键值对条件，成为请求节点的属性；请求类型和节点名由子类给出
    /// </summary>
    public abstract class ProtocolConditions : IConditions
    {
        private object m_Owner;
        private IList<KeyValuePair<string, string>> m_ConditionList = new List<KeyValuePair<string, string>>();

        protected abstract string ProtocolID { get; }

        protected abstract string NodeName { get; }

        public object Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        public IList<KeyValuePair<string, string>> ConditionList
        {
            get { return m_ConditionList; }
            set { m_ConditionList = value; }
        }

        /// <summary>
        /// 每次读取都按当前条件重新生成，设置的值不保留
        /// </summary>
        public string Protocol
        {
            get
            {
                ProtocolBuilder builder = new ProtocolBuilder(ProtocolID);
                ProtocolNode node = builder.CreateNode(NodeName);
                // Each pair becomes an attribute, in list order.
                foreach (KeyValuePair<string, string> item in m_ConditionList)
                {
                    node.AddAttribute(item.Key, item.Value);
                }
                return builder.GetXML();
            }
            set
            {
            }
        }

        public void Add(string name, string value)
        {
            m_ConditionList.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Delete(string name, string value)
        {
            // Walks backwards so that RemoveAt does not shift entries still to be checked. Every
            // pair matching both name and value is removed; for example, two ("a","1") entries
            // both go.
            for (int i = m_ConditionList.Count - 1; i >= 0; i--)
            {
                if (m_ConditionList[i].Key == name && m_ConditionList[i].Value == value)
                {
                    m_ConditionList.RemoveAt(i);
                }
            }
        }

        public void clear()
        {
            m_ConditionList.Clear();
        }
    }

}
