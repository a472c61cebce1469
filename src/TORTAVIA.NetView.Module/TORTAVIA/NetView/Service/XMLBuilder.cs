/*
 * Builds a Message XML string declared as GB2312 by concatenating text. The header, with its
 * message type, is fixed at construction. The body grows through BeginCreateNode, AddAttribute and
 * EndCreateNode calls made in that order, and the closing tag is appended only when XML is read.
 */
namespace TORTAVIA.NetView.Service
{
    using System;
    
    internal class XMLBuilder
    {
        public string XML
        {
            get
            {
                return xmlhead + xmlbody + xmlend;

            }
        }
        private string xmlhead = "";
        private string xmlend = " </Message>";

        private string xmlbody = "";
        public XMLBuilder(string MsgID)
        {
            xmlhead = @"<?xml version=""1.0"" encoding=""GB2312"" standalone=""no"" ?><Message Version=""1.0""> " +
           "<Header Message_Type=\"" + MsgID + "\" Sequence_Number=\"包序号\" Session_ID=\"会话ID\" Source_ID=\"通讯源平台ID\" Destination_ID=\"通讯目的平台ID\" /> ";
        }

        public void BeginCreateNode(string node)
        {
            xmlbody += "<" + node + " ";
        }
        public void AddAttribute(string attr, string attrvalue)
        {
            // Names and values are trimmed, and a null value is written as an empty attribute.
            // Example: AddAttribute(" id ", " 7 ") appends id="7".
            if (attrvalue != null)
            {
                xmlbody += " " + attr.Trim() + "=\"" + attrvalue.Trim() + "\" ";
            }
            else
            {
                xmlbody += " " + attr.Trim() + "=\"\"";
            }
        }
        public void AddAttribute(string attr, int attrvalue)
        {
            xmlbody += " " + attr.Trim() + "=\"" + attrvalue.ToString().Trim() + "\" ";
        }

        public void EndCreateNode()
        {
            xmlbody += " />";
        }
    }
}
