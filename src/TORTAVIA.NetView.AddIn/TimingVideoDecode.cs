/*
 * Ties one decoder channel to one camera and sends the decoder the settings it needs to show that
 * camera's stream. The Camera property finds the device again on every read. On a local login it
 * scans cameras under the local root office for a match on Port, encoder IP and encoder listen
 * port; otherwise it looks up the encoder by PUID and asks it for the child camera at Port.
 * SetDecodeConfig copies that camera's settings into a "SetDecodeConfig" message and sends it over
 * the base class's two routes to ProcessError. DecodeInfo and GetPropertyControl expose the camera
 * name and decode state for display.
 */
namespace TORTAVIA.NetView.AddIn
{
    using System;
    using TORTAVIA.NetView.Agency;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Module.Entity;
    using TORTAVIA.NetView.Proxy;
    using TORTAVIA.NetView.Utility.Base;
    using ICSharpCode.Core;

    public class TimingVideoDecode : AbstractVideoDecode
    {
        private string _puId;
        private int _port;

        /// <summary>
        /// Nothing is cached: each read repeats the lookup, and the result is null when no camera
        /// matches.
        /// </summary>
        public CameraDevice Camera
        {
            get
            {
                if (ModuleManager.Instance.IsLocalLogin)
                {
                    CameraDevice _camera = null;
                    var cameraCollection = ModuleManagerHelper.GetItems<CameraDevice>(LocalDBRoute.Instance.RootOffice);
                    foreach (CameraDevice item in cameraCollection)
                    {
                        // A camera matches only when all three values agree; cameras without an
                        // encoder are skipped, and the first match in collection order wins.
                        if ((item.EncoderDevice != null) 
                            && (_port == item.Port) 
                            && (_puIP == item.EncoderDevice.IP) 
                            && (_puPort == item.EncoderDevice.ListenPort))
                        {
                            _camera = item;
                            break;
                        }
                    }
                    return _camera;
                }
                else
                {
                    // This route identifies the camera by PUID and Port alone; PuIP and PuPort
                    // take no part in it.
                    EncoderDevice encoderDevice = ModuleManagerHelper.GetItems<EncoderDevice>()[this._puId];
                    if (encoderDevice != null)
                    {
                        return encoderDevice.GetEncoderChildrenDevice<CameraDevice>(this._port);
                    }
                    return null;
                }
            }
        }

        public override DecodeInformation DecodeInfo
        {
            get
            {
                // Returns null when the camera can't be resolved, so callers get no information
                // instead of an exception from reading Name.
                if (this.Camera == null)
                {
                    return null;
                }
                return new DecodeInformation(ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.RealtimeVideoPlay") + " " + this.Camera.Name, DecodeService.GetDecodeStateString(base.State));
            }
        }

        public string PUID
        {
            get{return  this._puId;}
            set{this._puId = value;}
        }

        /// <summary>
        /// Used only on a local login, both to match the camera's encoder and as the puIp field of
        /// the config message.
        /// </summary>
        private string _puIP;
        public string PuIP
        {
            get{return  this._puIP;}
            set{this._puIP = value;}
        }

        /// <summary>
        /// Compared with the encoder's ListenPort on a local login and sent as puPort; not used on
        /// the remote route.
        /// </summary>
        private int _puPort;
        public int PuPort
        {
            get{return  this._puPort;}
            set{this._puPort = value;}
        }

        public int Port
        {
            get{return  this._port;}
            set{this._port = value;}
        }

        public override void SetDecodeConfig()
        {
            CameraDevice camera = this.Camera;
            if (camera != null)
            {
                // Called before the camera's ID, link mode and multicast settings are copied into
                // the message.
                camera.Refresh();
                ProtocolBuilder protocolBuilder = new ProtocolBuilder("SetDecodeConfig");
                ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
                protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
                protocolNode.CreateNode("puId").Value = this._puId;
                // The camera port travels under the node name "videoed", as a decimal string.
                protocolNode.CreateNode("videoed").Value = this._port.ToString();
                if (ModuleManager.Instance.IsLocalLogin)
                {
                    // Only a local login adds the encoder address and port to the message.
                    protocolNode.CreateNode("puIp").Value = this._puIP;
                    protocolNode.CreateNode("puPort").Value = this._puPort.ToString();
                }
                protocolNode.CreateNode("cameraId").Value = camera.ID.ToString();
                // mediaType and streamType are fixed literals and do not depend on the camera.
                protocolNode.CreateNode("mediaType").Value = "2";
                protocolNode.CreateNode("streamType").Value = "0";
                // The link mode is sent as the enum's integer value.
                protocolNode.CreateNode("linkMode").Value = ((int)this.Camera.DeviceLinkModel).ToString();
                protocolNode.CreateNode("multicastIp").Value = this.Camera.MulticastAddress;
                protocolNode.CreateNode("multicastPort").Value = this.Camera.MulticastPort.ToString();
                ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode Camera StartPlay/SetDecodeConfig command, channel ID: " + this.DecodeChannel.ID);
                if (ModuleManager.Instance.IsLocalLogin)
                {
                    if (this.DecodeChannel.OutputChannel.DecoderDevice.IP != null && this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort != 0)
                    {
                        AgencyService.Proxy.SendAsynMsg(this.DecodeChannel.OutputChannel.DecoderDevice.IP, this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort, protocolBuilder.GetXML(), null, new EventHandler<AsyncProtocolEventArgs>(this.ProcessError));
                    }
                }
                else
                {
                    DataService.Proxy.AsyncProcess(this.DecodeChannel.OutputChannel.DecoderDevice.ID, protocolBuilder.GetXML(), null, new EventHandler<AsyncProcessCompletedEventArgs>(this.ProcessError));
                }
            }
        }

        public override void GetDecodeConfig()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SetDecodeState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Each call creates a new property control, initialised with this decoder.
        /// </summary>
        public override System.Windows.Forms.Control GetPropertyControl()
        {
            TimingVideoProperty timingVideoProperty = new TimingVideoProperty();
            timingVideoProperty.Init(this);
            return timingVideoProperty;
        }
    }
}
