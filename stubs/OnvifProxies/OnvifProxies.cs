// Stand-in for the ONVIF client proxies that the program generated from the ONVIF device-management and
// media WSDLs (namespaces devicemgmtproxy and mediaproxy), written from their callers in TORTAVIA.NetView.Module
// LocalClientApplication. Only the three operations it calls are here: GetCapabilities, GetProfiles and
// GetStreamUri, each sent as SOAP 1.2 to the device through WebServicesClientProtocol.Invoke.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Microsoft.Web.Services3;

namespace devicemgmtproxy
{
    public enum CapabilityCategory
    {
        All,
        Analytics,
        Device,
        Events,
        Imaging,
        Media,
        PTZ
    }

    /// <summary>
    /// ONVIF's MediaCapabilities also carries StreamingCapabilities (RTP multicast, RTP over TCP,
    /// RTP/RTSP/TCP). This stub keeps only XAddr.
    /// </summary>
    public class MediaCapabilities
    {
        public string XAddr;
    }

    /// <summary>
    /// ONVIF's Capabilities type also holds Analytics, Device, Events, Imaging and PTZ
    /// capabilities. This stub has only Media, so every other category the device returns is
    /// dropped, whatever Category asks for.
    /// </summary>
    public class Capabilities
    {
        public MediaCapabilities Media;
    }

    /// <summary>
    /// The device-management service of an ONVIF device (Url = http://ip:port/onvif/device_service).
    /// </summary>
    public class DeviceBinding : WebServicesClientProtocol
    {
        public const string DeviceNamespace = "http://www.onvif.org/ver10/device/wsdl";
        public const string SchemaNamespace = "http://www.onvif.org/ver10/schema";

        public Capabilities GetCapabilities(CapabilityCategory[] Category)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<GetCapabilities xmlns=\"").Append(DeviceNamespace).Append("\">");
            if (Category != null)
            {
                foreach (CapabilityCategory c in Category)
                {
                    sb.Append("<Category>").Append(c.ToString()).Append("</Category>");
                }
            }
            sb.Append("</GetCapabilities>");
            XmlElement response = Invoke(DeviceNamespace + "/GetCapabilities", sb.ToString());

            Capabilities caps = new Capabilities();
            XmlElement media = OnvifXml.Find(OnvifXml.Find(response, "Capabilities"), "Media");
            if (media != null)
            {
                caps.Media = new MediaCapabilities();
                caps.Media.XAddr = OnvifXml.Text(media, "XAddr");
            }
            return caps;
        }
    }

    /// <summary>
    /// Finds child elements by local name, whatever prefix the device uses.
    /// </summary>
    internal static class OnvifXml
    {
        internal static XmlElement Find(XmlElement parent, string localName)
        {
            if (parent == null)
            {
                return null;
            }
            foreach (XmlNode n in parent.ChildNodes)
            {
                if (n is XmlElement && n.LocalName == localName)
                {
                    return (XmlElement)n;
                }
            }
            return null;
        }

        internal static List<XmlElement> FindAll(XmlElement parent, string localName)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlNode n in parent.ChildNodes)
            {
                if (n is XmlElement && n.LocalName == localName)
                {
                    list.Add((XmlElement)n);
                }
            }
            return list;
        }

        internal static string Text(XmlElement parent, string localName)
        {
            XmlElement e = Find(parent, localName);
            return e == null ? null : e.InnerText.Trim();
        }
    }
}

namespace mediaproxy
{
    using devicemgmtproxy;

    public enum TransportProtocol
    {
        UDP,
        TCP,
        RTSP,
        HTTP
    }

    public enum StreamType
    {
        RTPUnicast,
        RTPMulticast
    }

    public class Transport
    {
        public TransportProtocol Protocol;
    }

    public class StreamSetup
    {
        public StreamType Stream;
        public Transport Transport;
    }

    /// <summary>
    /// ONVIF's Profile also carries its configurations (video source, video encoder, audio, PTZ,
    /// metadata and others) and a fixed attribute. This stub fills only the token attribute and
    /// Name.
    /// </summary>
    public class Profile
    {
        public string Name;
        public string token;
    }

    /// <summary>
    /// ONVIF's MediaUri also has InvalidAfterConnect, InvalidAfterReboot and Timeout. This stub
    /// reads only Uri from the response.
    /// </summary>
    public class MediaUri
    {
        public string Uri;
    }

    /// <summary>
    /// The media service of an ONVIF device (Url = the media XAddr from GetCapabilities).
    /// </summary>
    public class MediaBinding : WebServicesClientProtocol
    {
        public const string MediaNamespace = "http://www.onvif.org/ver10/media/wsdl";

        public Profile[] GetProfiles()
        {
            XmlElement response = Invoke(MediaNamespace + "/GetProfiles", "<GetProfiles xmlns=\"" + MediaNamespace + "\"/>");
            List<Profile> profiles = new List<Profile>();
            foreach (XmlElement e in OnvifXml.FindAll(response, "Profiles"))
            {
                Profile p = new Profile();
                p.token = e.GetAttribute("token");
                p.Name = OnvifXml.Text(e, "Name");
                profiles.Add(p);
            }
            return profiles.ToArray();
        }

        public MediaUri GetStreamUri(StreamSetup StreamSetup, string ProfileToken)
        {
            string stream = StreamSetup.Stream == StreamType.RTPMulticast ? "RTP-Multicast" : "RTP-Unicast";
            StringBuilder sb = new StringBuilder();
            sb.Append("<GetStreamUri xmlns=\"").Append(MediaNamespace).Append("\"><StreamSetup>");
            sb.Append("<Stream xmlns=\"").Append(DeviceBinding.SchemaNamespace).Append("\">").Append(stream).Append("</Stream>");
            sb.Append("<Transport xmlns=\"").Append(DeviceBinding.SchemaNamespace).Append("\"><Protocol>")
                .Append(StreamSetup.Transport == null ? "UDP" : StreamSetup.Transport.Protocol.ToString()).Append("</Protocol></Transport>");
            sb.Append("</StreamSetup><ProfileToken>").Append(System.Security.SecurityElement.Escape(ProfileToken ?? "")).Append("</ProfileToken></GetStreamUri>");
            XmlElement response = Invoke(MediaNamespace + "/GetStreamUri", sb.ToString());

            XmlElement uri = OnvifXml.Find(response, "MediaUri");
            if (uri == null)
            {
                return null;
            }
            MediaUri mediaUri = new MediaUri();
            mediaUri.Uri = OnvifXml.Text(uri, "Uri");
            return mediaUri;
        }
    }
}
