// Stand-in for the helper functions of the native CMS client library (ClientProxy) that the code calls as DLL:
// the synchronous send, the text of an error code, and the repair of a reply that arrived garbled.
// (TORTAVIA.NetView.Proxy's DllImport/DLL.cs holds the callback delegates of the same library; this project compiles it.)
using System;
using System.Text;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static class DLL
    {
        /// <summary>Sends a request and waits for the reply XML.</summary>
        public static string GetCallBackReturnString(string xml, string route)
        {
            return CmsServer.Process(xml);
        }

        /// <summary>The text of an error code, from the data file's Error elements.</summary>
        public static string GetErrorMessage(int code)
        {
            Rec error = CmsServer.FindRecord("Error", e => e.Get("code") == code.ToString());
            return error != null ? error.Get("text") : "未知错误(" + code + ")";
        }

        /// <summary>
        /// Repairs a reply for XmlReader: drops the characters XML does not allow (control characters, stray
        /// NULs of a fixed buffer) and anything after the closing Message tag.
        /// </summary>
        public static string FixProtocol(string xml)
        {
            if (xml == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(xml.Length);
            foreach (char c in xml)
            {
                if (c == '\t' || c == '\n' || c == '\r' || c >= ' ' && c != '\uFFFE' && c != '\uFFFF')
                {
                    sb.Append(c);
                }
            }
            string fixedXml = sb.ToString();
            int end = fixedXml.LastIndexOf("</Message>", StringComparison.Ordinal);
            return end >= 0 ? fixedXml.Substring(0, end + "</Message>".Length) : fixedXml;
        }
    }
}
