// Stand-in for Web Services Enhancements 3.0 (Microsoft.Web.Services3.dll), written from its callers in
// TORTAVIA.NetView.Module LocalClientApplication: a SOAP 1.2 client protocol (Url, Proxy, RequestSoapContext) whose requests
// carry the tokens of RequestSoapContext.Security.Tokens as an OASIS WS-Security header. Only what the
// callers use is here; the proxies in stubs/OnvifProxies send their calls through Invoke.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Microsoft.Web.Services3.Security;

namespace Microsoft.Web.Services3
{
    /// <summary>
    /// The SOAP context of one client protocol: the security header of its requests.
    /// </summary>
    public class SoapContext
    {
        readonly Security.Security m_Security = new Security.Security();

        public Security.Security Security
        {
            get { return m_Security; }
        }
    }

    /// <summary>
    /// Base of the generated web service proxies: Url and Proxy come from HttpWebClientProtocol.
    /// </summary>
    public class WebServicesClientProtocol : System.Web.Services.Protocols.HttpWebClientProtocol
    {
        public const string SoapEnvelopeNamespace = "http://www.w3.org/2003/05/soap-envelope";

        readonly SoapContext m_RequestSoapContext = new SoapContext();

        public SoapContext RequestSoapContext
        {
            get { return m_RequestSoapContext; }
        }

        /// <summary>
        /// Posts one SOAP 1.2 request with the given body content to Url and returns the first element
        /// of the reply's Body. A SOAP fault is thrown as an exception with the fault's text.
        /// </summary>
        protected XmlElement Invoke(string action, string bodyXml)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<s:Envelope xmlns:s=\"").Append(SoapEnvelopeNamespace).Append("\">");
            sb.Append("<s:Header>").Append(RequestSoapContext.Security.GetXml()).Append("</s:Header>");
            sb.Append("<s:Body>").Append(bodyXml).Append("</s:Body></s:Envelope>");
            byte[] data = Encoding.UTF8.GetBytes(sb.ToString());

            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url));
            request.Method = "POST";
            request.ContentType = "application/soap+xml; charset=utf-8; action=\"" + action + "\"";
            request.ContentLength = data.Length;
            using (Stream s = request.GetRequestStream())
            {
                s.Write(data, 0, data.Length);
            }

            XmlDocument reply = new XmlDocument();
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream s = response.GetResponseStream())
                {
                    reply.Load(s);
                }
            }
            catch (WebException ex)
            {
                // A SOAP fault comes back with an HTTP error status; its text is more useful than the status.
                if (ex.Response == null)
                {
                    throw;
                }
                using (Stream s = ex.Response.GetResponseStream())
                {
                    try
                    {
                        reply.Load(s);
                    }
                    catch (XmlException)
                    {
                        throw ex;
                    }
                }
            }

            XmlNamespaceManager ns = new XmlNamespaceManager(reply.NameTable);
            ns.AddNamespace("s", SoapEnvelopeNamespace);
            XmlElement body = reply.SelectSingleNode("/s:Envelope/s:Body", ns) as XmlElement;
            if (body == null)
            {
                throw new WebException("No SOAP body in the reply of " + Url);
            }
            XmlElement first = null;
            foreach (XmlNode n in body.ChildNodes)
            {
                if (n is XmlElement)
                {
                    first = (XmlElement)n;
                    break;
                }
            }
            if (first == null || first.LocalName == "Fault")
            {
                throw new WebException("SOAP fault from " + Url + ": " + (first == null ? "" : first.InnerText));
            }
            return first;
        }
    }
}

namespace Microsoft.Web.Services3.Security
{
    using Microsoft.Web.Services3.Security.Tokens;

    /// <summary>
    /// The WS-Security header of a request: its tokens.
    /// </summary>
    public class Security
    {
        public const string SecExtNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public const string UtilityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        readonly SecurityTokenCollection m_Tokens = new SecurityTokenCollection();

        public SecurityTokenCollection Tokens
        {
            get { return m_Tokens; }
        }

        /// <summary>
        /// The wsse:Security header element, or an empty string when there is no token.
        /// </summary>
        public string GetXml()
        {
            if (m_Tokens.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<wsse:Security xmlns:wsse=\"").Append(SecExtNamespace).Append("\" xmlns:wsu=\"").Append(UtilityNamespace).Append("\">");
            foreach (SecurityToken token in m_Tokens)
            {
                sb.Append(token.GetXml());
            }
            sb.Append("</wsse:Security>");
            return sb.ToString();
        }
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public abstract class SecurityToken
    {
        /// <summary>
        /// The token's element inside the wsse:Security header.
        /// </summary>
        public abstract string GetXml();
    }

    public class SecurityTokenCollection : System.Collections.ObjectModel.Collection<SecurityToken>
    {
    }

    /// <summary>
    /// A user name and password sent as a password digest: Base64(SHA-1(nonce + created + password)),
    /// with a new nonce and creation time for every request.
    /// </summary>
    public class UsernameToken : SecurityToken
    {
        readonly string m_Username;
        readonly string m_Password;

        public UsernameToken(string username, string password)
        {
            m_Username = username ?? "";
            m_Password = password ?? "";
        }

        public string Username
        {
            get { return m_Username; }
        }

        public override string GetXml()
        {
            byte[] nonce = new byte[16];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(nonce);
            }
            string created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
            byte[] createdBytes = Encoding.UTF8.GetBytes(created);
            byte[] passwordBytes = Encoding.UTF8.GetBytes(m_Password);
            byte[] all = new byte[nonce.Length + createdBytes.Length + passwordBytes.Length];
            Buffer.BlockCopy(nonce, 0, all, 0, nonce.Length);
            Buffer.BlockCopy(createdBytes, 0, all, nonce.Length, createdBytes.Length);
            Buffer.BlockCopy(passwordBytes, 0, all, nonce.Length + createdBytes.Length, passwordBytes.Length);
            string digest;
            using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
            {
                digest = Convert.ToBase64String(sha.ComputeHash(all));
            }

            return "<wsse:UsernameToken>" +
                "<wsse:Username>" + SecurityElement(m_Username) + "</wsse:Username>" +
                "<wsse:Password Type=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest\">" + digest + "</wsse:Password>" +
                "<wsse:Nonce EncodingType=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary\">" + Convert.ToBase64String(nonce) + "</wsse:Nonce>" +
                "<wsu:Created>" + created + "</wsu:Created>" +
                "</wsse:UsernameToken>";
        }

        static string SecurityElement(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
