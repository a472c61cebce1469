/*
 * Builds one complete request message. The output is an XML declaration naming the chosen
 * encoding, then a Message root holding a Header element with the message type and routing fields,
 * then every child node in creation order. ID is fixed at construction. The header fields default
 * to empty strings and the encoding label defaults to GB2312. GetXML and ToString both build the
 * text fresh on each call, so later changes to nodes or fields appear in the next result.
 */
using System;
using System.Text;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 网管单条字符类协议
    /// </summary>
    public class ProtocolBuilder : ProtocolBase
    {
        string m_ID;
        /// <summary>
        /// 请求类型
        /// </summary>
        public string ID
        {
            get
            {
                return m_ID;
            }
        }


        string m_SessionID = string.Empty;
        string m_Source_ID = string.Empty;
        string m_Destination_ID = string.Empty;
        string m_Sequence_Number = string.Empty;
        /// <summary>
        /// This value is only written into the declaration text. BuildString returns a .NET string,
        /// so the actual bytes are produced by whatever code later encodes it.
        /// </summary>
        string m_Encoding = "GB2312";

        /// <summary>
        /// 构造一个网管通信协议
        /// </summary>
        /// <param name="id"></param>
        public ProtocolBuilder(string id)
        {
            m_ID = id;
        }


        /// <summary>
        /// The number is converted with ToString, so 1001 gives the ID "1001".
        /// </summary>
        public ProtocolBuilder(int id) : this(id.ToString()) { }

        /// <summary>
        /// 会话ID
        /// </summary>
        public string SessionID
        {
            get
            {
                return m_SessionID;
            }
            set
            {
                m_SessionID = value;
            }
        }

        /// <summary>
        /// 源ID
        /// </summary>
        public string Source_ID
        {
            get
            {
                return m_Source_ID;
            }
            set
            {
                m_Source_ID = value;
            }
        }

        /// <summary>
        /// 目的ID
        /// </summary>
        public string Destination_ID
        {
            get
            {
                return m_Destination_ID;
            }
            set
            {
                m_Destination_ID = value;
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sequence_Number
        {
            get
            {
                return m_Sequence_Number;
            }
            set
            {
                m_Sequence_Number = value;
            }
        }

        /// <summary>
        /// 编码格式
        /// </summary>
        public string Encoding
        {
            get
            {
                return m_Encoding;
            }
            set
            {
                m_Encoding = value;
            }
        }

        /// <summary>
        /// Header values are inserted verbatim, without Transform. With ID 1001, all header fields
        /// empty and no child nodes, the result ends with &lt;Header Message_Type="1001"
        /// Sequence_Number="" Session_ID="" Source_ID="" Destination_ID="" /&gt;  &lt;/Message&gt;,
        /// with two spaces before the closing tag.
        /// </summary>
        internal override string BuildString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"");
            sb.Append(this.Encoding);
            sb.Append("\" standalone=\"no\" ?> <Message Version=\"1.0\"> <Header Message_Type=\"");
            sb.Append(this.ID);
            sb.Append("\" Sequence_Number=\"");
            sb.Append(this.Sequence_Number);
            sb.Append("\" Session_ID=\"");
            sb.Append(this.SessionID);
            sb.Append("\" Source_ID=\"");
            sb.Append(this.Source_ID);
            sb.Append("\" Destination_ID=\"");
            sb.Append(this.Destination_ID);
            sb.Append("\" /> ");
            foreach (ProtocolNode node in Nodes)
            {
                // Each child renders its own subtree through ToString.
                sb.Append(node.ToString());
            }

            sb.Append(" </Message>");

            return sb.ToString();
        }

        /// <summary>
        /// 获取协议字符串
        /// </summary>
        /// <returns></returns>
        public string GetXML()
        {
            return BuildString();
        }
    }
}
