/*
 * Sends playback control commands to one decoder channel and reports each result back through
 * events and callbacks. Every control method builds a "decodeControl" XML message that names the
 * channel and a command, logs it, and then sends it one of two ways: straight to the decoder's IP
 * and listen port when ModuleManager reports a local login, or through DataService by decoder
 * device ID otherwise. Both routes deliver their asynchronous completion to ProcessError.
 * ProcessError raises CommunicationFailed on error; otherwise it reads an optional speed value and
 * fires the callbacks. DecodeChannel, with its OutputChannel and DecoderDevice, must be set before
 * any command is issued, because every command reads all three.
 */
namespace TORTAVIA.NetView.AddIn
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using TORTAVIA.NetView.Agency;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Module.Entity;
    using TORTAVIA.NetView.Proxy;

    public abstract class AbstractVideoDecode : IVideoDecode
    {
        /// <summary>
        /// Target of every command: its ID goes into each message and its
        /// OutputChannel.DecoderDevice chooses the destination, so a null channel makes every
        /// command method throw NullReferenceException before anything is sent.
        /// </summary>
        private TORTAVIA.NetView.Module.Entity.DecodeChannel m_DecodeChannel;
        /// <summary>
        /// Invoked by ProcessError after each completion that carries no error, whether or not the
        /// reply contained a speed value.
        /// </summary>
        private VideoDecodeCallBack m_Callback;
        /// <summary>
        /// Cached sound flag. The Sound setter writes it after sending a command, while SetSound
        /// writes it without sending anything, so it reflects the last request rather than a
        /// confirmed decoder state.
        /// </summary>
        private bool m_Sound;
        /// <summary>
        /// Starts as the enum value cast from -1 rather than a named member, and changes only
        /// through the State setter; subclasses read it for display, as TimingVideoDecode does in
        /// DecodeInfo.
        /// </summary>
        private TORTAVIA.NetView.Module.Entity.DecodeState m_State = ((TORTAVIA.NetView.Module.Entity.DecodeState)(-1));
        
        public VideoDecodeCallBack Callback
        {
            get{return  m_Callback;}
            set{m_Callback = value;}
        }

        /// <summary>
        /// Receives the integer from the first row of a "Speed" table in a successful reply. It is
        /// not raised when the table is missing, has no rows or holds DBNull in Value.
        /// </summary>
        public event ParamCallBack ParamCallback;
        
        
        public TORTAVIA.NetView.Module.Entity.DecodeState State
        {
            get{return  m_State;}
            set{m_State = value;}
        }

        public abstract DecodeInformation DecodeInfo { get; }

        public TORTAVIA.NetView.Module.Entity.DecodeChannel DecodeChannel
        {
            get{return  m_DecodeChannel;}
            set{m_DecodeChannel = value;}
        }

        /// <summary>
        /// Raised only from ProcessError, when an asynchronous send on either route completes with
        /// an error.
        /// </summary>
        public event EventHandler<DecodeExceptionEventArgs> CommunicationFailed;
 
        protected AbstractVideoDecode()
        {
        }

        /// <summary>
        /// The incoming sender is ignored; subscribers always receive this decoder as sender
        /// together with the given event args.
        /// </summary>
        protected void OnCommunicationFailed(object sender, DecodeExceptionEventArgs e)
        {
            if (CommunicationFailed != null)
            {
                CommunicationFailed.Invoke(this, e);
            }
        }

        /// <summary>
        /// Shared completion handler for both send routes: the direct agency send delivers
        /// AsyncProtocolEventArgs and the DataService route delivers
        /// AsyncProcessCompletedEventArgs, and both expose a DataSet.
        /// </summary>
        protected void ProcessError(object sender, AsyncCompletedEventArgs e)
        {
            // An error ends handling here, so neither ParamCallback nor Callback runs for a failed
            // command.
            if (e.Error != null)
            {
                this.OnCommunicationFailed(this, new DecodeExceptionEventArgs(e.Error));
            }
            else
            {
                // Any other event args type leaves the DataSet null, so only Callback fires.
                DataSet dataSet = null;
                if (e is AsyncProtocolEventArgs)
                {
                    dataSet = (e as AsyncProtocolEventArgs).DataSet;
                }
                else if (e is AsyncProcessCompletedEventArgs)
                {
                    dataSet = (e as AsyncProcessCompletedEventArgs).DataSet;
                }
                // Each condition guards the next one. For example, a reply whose Speed table has a
                // first row with Value 4 passes every check, while an empty table or a DBNull
                // Value skips the speed callback and goes straight to Callback.
                if ((dataSet != null) && (dataSet.Tables.Contains("Speed") && (dataSet.Tables["Speed"].Rows.Count > 0) && !Convert.IsDBNull(dataSet.Tables["Speed"].Rows[0]["Value"])))
                {
                    // Convert.ToInt32 accepts numeric values and numeric strings, so "4" becomes
                    // 4. A non-numeric value throws FormatException inside this completion
                    // handler.
                    int flag = Convert.ToInt32(dataSet.Tables["Speed"].Rows[0]["Value"]);
                    if (ParamCallback != null)
                    {
                        ParamCallback.Invoke(flag);
                    }
                }
                if (Callback != null)
                {
                    Callback.Invoke();
                }
            }
        }

        /// <summary>
        /// Resumes playback after a pause; the message carries only the channel ID and cmd PLAY.
        /// </summary>
        public void Play()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "PLAY";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode play(after pause) command, channel ID: " + this.DecodeChannel.ID);
            // A local login talks to the decoder device directly over the agency proxy; any other
            // login goes through the data service.
            if (ModuleManager.Instance.IsLocalLogin)
            {
                // With no IP or a listen port of 0 nothing is sent, so ProcessError, Callback and
                // CommunicationFailed never run for this command and the caller gets no signal.
                if (this.DecodeChannel.OutputChannel.DecoderDevice.IP != null && this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort != 0)
                {
                    AgencyService.Proxy.SendAsynMsg(this.DecodeChannel.OutputChannel.DecoderDevice.IP, this.DecodeChannel.OutputChannel.DecoderDevice.ListenPort, protocolBuilder.GetXML(), null, new EventHandler<AsyncProtocolEventArgs>(this.ProcessError));
                }
            }
            else
            {
                // The data service route addresses the decoder by device ID and has no IP or port
                // check, so it always sends.
                DataService.Proxy.AsyncProcess(this.DecodeChannel.OutputChannel.DecoderDevice.ID, protocolBuilder.GetXML(), null, new EventHandler<AsyncProcessCompletedEventArgs>(this.ProcessError));
            }
        }

        /// <summary>
        /// Same message shape and routing as Play, with cmd STOP.
        /// </summary>
        public void Stop()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "STOP";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode stop command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Same message shape and routing as Play, with cmd PAUSE.
        /// </summary>
        public void Pause()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "PAUSE";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode pause command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Same message shape and routing as Play, with cmd RESTART.
        /// </summary>
        public void Restart()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "RESTART";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode restart command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Adds a param node holding progress as a decimal string, so 30 is sent as "30". No range
        /// check is made here.
        /// </summary>
        public void Seek(int progress)
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "SEEK";
            protocolNode.CreateNode("param").Value = progress.ToString();
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode seek command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Same shape as Seek with cmd SPEED; the integer is sent as text, so -2 becomes "-2".
        /// </summary>
        public void Speed(int speed)
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "SPEED";
            protocolNode.CreateNode("param").Value = speed.ToString();
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode speedt command, channel ID: " + this.DecodeChannel.ID);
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


        /// <summary>
        /// Setting true sends PLAYSOUND and setting false sends STOPSOUND, even when the value
        /// equals the current one. The field is updated right after the send starts, without
        /// waiting for the outcome.
        /// </summary>
        public bool Sound
        {
            get{return  m_Sound;}
            set
            {
                if (value)
                {
                    this.PlaySound();
                }
                else
                {
                    this.StopSound();
                }
                m_Sound = value;
            }
        }
        /// <summary>
        /// Changes only the cached flag and sends no command. Because it is internal, only code in
        /// this assembly can update Sound without contacting the decoder.
        /// </summary>
        internal void SetSound(bool flag)
        {
            m_Sound = flag;
        }

        /// <summary>
        /// Sends the command but does not touch m_Sound, so calling it directly leaves the Sound
        /// getter reporting the earlier value.
        /// </summary>
        public void PlaySound()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "PLAYSOUND";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode play sound command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Like PlaySound, this leaves m_Sound unchanged; only the Sound setter keeps the flag and
        /// the command in step.
        /// </summary>
        public void StopSound()
        {
            ProtocolBuilder protocolBuilder = new ProtocolBuilder("decodeControl");
            ProtocolNode protocolNode = protocolBuilder.CreateNode("parameters");
            protocolNode.CreateNode("channel").Value = this.DecodeChannel.ID;
            protocolNode.CreateNode("cmd").Value = "STOPSOUND";
            ICSharpCode.Core.LoggingService.Info("AbstractVideoDecode stop sound command, channel ID: " + this.DecodeChannel.ID);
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

        /// <summary>
        /// Subclass hooks. TimingVideoDecode implements SetDecodeConfig by sending the camera
        /// stream settings over the same two routes, and GetPropertyControl by returning its
        /// property panel.
        /// </summary>
        public abstract void SetDecodeConfig();
        public abstract void GetDecodeConfig();
        public abstract void SetDecodeState();
        public abstract System.Windows.Forms.Control GetPropertyControl();
    }
}
