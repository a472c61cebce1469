// Stand-in for the CMS server (the video-surveillance management server behind the ClientProxy library):
// the messages it reads and writes. A request is <Message><Header Message_Type="…"/><NODE attr="…"/>…</Message>
// as TORTAVIA.NetView.Proxy's ProtocolBuilder writes it; a reply or a push message has the same Header, an IE_RESULT row with the
// ErrorCode (replies only) and one element per result row, attributes as columns. The reply carries an inline
// schema, so an empty result still gives DataSet.ReadXml its table and columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    /// <summary>
    /// A record of the server's state, or the attributes of a request node: field name to value. Names are
    /// compared without case, as the client sends both X and x.
    /// </summary>
    internal class Rec : Dictionary<string, string>
    {
        public Rec() : base(StringComparer.OrdinalIgnoreCase) { }

        public Rec(IDictionary<string, string> from) : base(from, StringComparer.OrdinalIgnoreCase) { }

        /// <summary>The value, or "" for a field the record does not hold.</summary>
        public string Get(string name)
        {
            string value;
            return TryGetValue(name, out value) && value != null ? value : "";
        }

        public static Rec Of(XmlElement e)
        {
            Rec r = new Rec();
            foreach (XmlAttribute a in e.Attributes)
            {
                // ProtocolBase doubles a single quote (for the server's SQL); the stored value has one.
                r[a.Name.Trim()] = a.Value.Replace("''", "'");
            }
            return r;
        }
    }

    /// <summary>A request as the client sends it.</summary>
    internal class CmsRequest
    {
        public string Type = "";
        /// <summary>The device the request is addressed to (a decoder for the decoder commands), or "".</summary>
        public string Destination = "";
        public readonly List<XmlElement> Nodes = new List<XmlElement>();
        /// <summary>Attributes of the first node after the Header; empty for a header-only request.</summary>
        public Rec Body = new Rec();

        public string this[string name]
        {
            get { return Body.Get(name).Trim(); }
        }

        public bool Has(string name)
        {
            return Body.ContainsKey(name);
        }

        public static CmsRequest Parse(string xml)
        {
            // The declaration names GB2312, which is meaningless for a string already decoded.
            int start = xml.IndexOf("?>", StringComparison.Ordinal);
            if (xml.TrimStart().StartsWith("<?xml", StringComparison.Ordinal) && start > 0)
            {
                xml = xml.Substring(start + 2);
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            CmsRequest rq = new CmsRequest();
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null)
                {
                    continue;
                }
                if (e.Name == "Header")
                {
                    rq.Type = e.GetAttribute("Message_Type").Trim();
                }
                else
                {
                    rq.Nodes.Add(e);
                }
            }
            if (rq.Nodes.Count > 0)
            {
                rq.Body = Rec.Of(rq.Nodes[0]);
            }
            return rq;
        }
    }

    /// <summary>A reply (with IE_RESULT) or a push message (without), built as a DataSet and written with its schema.</summary>
    internal class CmsReply
    {
        readonly DataSet m_Set = new DataSet("Message");
        readonly DataTable m_Result;

        public CmsReply(string messageType, bool withResult)
        {
            Add("Header", new string[] { "Message_Type", "Sequence_Number", "Session_ID", "Source_ID", "Destination_ID" },
                messageType, "", "", "", "");
            if (withResult)
            {
                m_Result = Add("IE_RESULT", new string[] { "ErrorCode" }, "0");
            }
        }

        public int ErrorCode
        {
            get { return Convert.ToInt32(m_Result.Rows[0][0]); }
            set { m_Result.Rows[0][0] = value.ToString(); }
        }

        /// <summary>
        /// Declares a table and its columns. A column is "name", or "name=field" when the record keeps the value
        /// under another field name (the one the save request uses).
        /// </summary>
        public DataTable Table(string name, string[] columns)
        {
            DataTable t = m_Set.Tables[name] ?? m_Set.Tables.Add(name);
            foreach (string c in columns)
            {
                string column = c.Split('=')[0];
                if (!t.Columns.Contains(column))
                {
                    t.Columns.Add(column).ColumnMapping = MappingType.Attribute;
                }
            }
            return t;
        }

        /// <summary>One row of plain values, in column order.</summary>
        public DataTable Add(string table, string[] columns, params string[] values)
        {
            DataTable t = Table(table, columns);
            t.Rows.Add(values);
            return t;
        }

        /// <summary>One row per record, each column projected from the record (missing fields give "").</summary>
        public DataTable Rows(string table, string[] columns, IEnumerable<Rec> records)
        {
            DataTable t = Table(table, columns);
            foreach (Rec r in records)
            {
                DataRow row = t.NewRow();
                foreach (string c in columns)
                {
                    string[] parts = c.Split('=');
                    row[parts[0]] = r.Get(parts[parts.Length - 1]);
                }
                t.Rows.Add(row);
            }
            return t;
        }

        public string ToXml()
        {
            StringWriter writer = new StringWriter();
            m_Set.WriteXml(writer, XmlWriteMode.WriteSchema);
            return writer.ToString();
        }
    }

    /// <summary>A refusal by the server: its code goes into IE_RESULT.ErrorCode.</summary>
    internal class CmsError : Exception
    {
        public readonly int Code;

        public CmsError(int code) : base(DLL.GetErrorMessage(code))
        {
            Code = code;
        }
    }
}
