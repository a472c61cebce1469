/*
 * Represents one element of a request body: a name, attribute entries, optional text and child
 * elements inherited from ProtocolBase. Attribute values are escaped and quoted when they are
 * added, not when the node is rendered. BuildString writes the entries back in dictionary
 * enumeration order, then writes either the children, the text or a self-closing end. Nodes are
 * created through a parent's CreateNode, which also attaches them to that parent.
 */
using System.Collections.Generic;
using System.Text;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 协议节点
    /// </summary>
    public class ProtocolNode : ProtocolBase
    {
        private string m_Name;
        private string m_Value = string.Empty;
        /// <summary>
        /// Keys are attribute names and values are already quoted and escaped; the empty key marks
        /// raw text added by InsertString. Dictionary.Add throws on a repeated key, so each
        /// attribute name can be added only once per node, and InsertString can be used only once.
        /// </summary>
        private IDictionary<string, string> m_Attributes = new Dictionary<string, string>();

        /// <summary>
        /// 协议节点
        /// </summary>
        /// <param name="nodeName">节点名</param>
        protected internal ProtocolNode(string nodeName)
        {
            m_Name = nodeName;
        }

        /// <summary>
        /// 节点名称
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// 节点显示数据
        /// </summary>
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }




        /// <summary>
        /// 新增协议属性
        /// </summary>
        /// <param name="attr">协议属性</param>
        /// <param name="attrvalue">协议属性值</param>
        public void AddAttribute(string attr, string attrvalue)
        {
            // Transform turns a null value into an empty string, so the stored entry is then just
            // two quotes.
            m_Attributes.Add(attr, "\"" + Transform(attrvalue) + "\"");
        }

        /// <summary>
        /// 新增协议属性
        /// </summary>
        /// <param name="attr">协议属性</param>
        /// <param name="attrvalue">协议属性值</param>
        public void AddAttribute(string attr, int attrvalue)
        {
            // The number becomes its ToString text, so 5 is stored as "5", including the quotes.
            AddAttribute(attr, attrvalue.ToString());
        }

        /// <summary>
        /// 插入原样输出的字符串
        /// </summary>
        /// <param name="str">字符串</param>
        public void InsertString(string str)
        {
            // The text is stored unescaped and unquoted, and it is written without any name=
            // prefix.
            m_Attributes.Add(string.Empty, str);
        }

        /// <summary>
        /// 生成文件
        /// </summary>
        internal override string BuildString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<");
            sb.Append(this.Name);
            sb.Append(" ");
            foreach (KeyValuePair<string, string> pair in m_Attributes)
            {
                if (pair.Key != string.Empty)
                {
                    sb.Append(pair.Key);
                    sb.Append("=");
                }
                sb.Append(pair.Value);
                sb.Append(" ");
            }

            // Children take precedence: when the node has any, Value is not written at all.
            if (Nodes.Count > 0)
            {
                sb.Append(">");
                foreach (ProtocolNode node in Nodes)
                {
                    sb.Append(node.ToString());
                }
                sb.Append("</" + this.Name + ">");
            }
            else
            {
                // Example: a node named Device with attribute id 5 and no children renders as
                // <Device id="5" />. With Value x it renders as <Device id="5" >x</Device>. Value
                // is written without escaping.
                if (string.IsNullOrEmpty(this.Value))
                {
                    sb.Append("/>");
                }
                else
                {
                    sb.Append(">");
                    sb.Append(this.Value);
                    sb.Append("</" + this.Name + ">");
                }
            }
            return sb.ToString();
        }
    }
}
