/*
 * Drives one decode channel on a video wall. The channel comes from the owning ScreenWallUnit when
 * there is one, and otherwise from DecodeChannel being set directly. Each playback command sets
 * the decode object's Callback before sending, and the callback raises the matching event. Because
 * a decode object holds one Callback at a time, a newer command replaces the callback of an older
 * one. Bind and UnBind send a protocol XML to the decoder of the owner's output channel. AfterBind
 * tells the two replies apart by the count passed as state. The VideoWallPlay interface's Seeked
 * and SpeedChanged are implemented explicitly and raised alongside the public events.
 */
using System;
using System.ComponentModel;
using ICSharpCode.Core;
using TORTAVIA.NetView.Agency;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.UI;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 电视墙播放器：通过解码通道上的解码对象（IVideoDecode）向解码器发送播放、停止、暂停等命令，
    /// 解码器应答成功后触发相应的事件。解码通道取自所属的 ScreenWallUnit（服务器电视墙），
    /// 或由电视墙图形（本地电视墙的 ScreenShape）直接设置。
    /// </summary>
    public class TVPlayer : ITVPlayer, VideoWallPlay.ITVPlayer
    {
        /// <summary>
        /// Null when created with the parameterless constructor. The channel then comes from
        /// m_DecodeChannel, and Bind and UnBind do nothing.
        /// </summary>
        private ScreenWallUnit m_Owner;
        private DecodeChannel m_DecodeChannel;
        /// <summary>
        /// m_Progress and m_PlaySpeed are the player's own copies. They change only in Seek and
        /// speed callbacks, or are reset to 0 when a file starts.
        /// </summary>
        private int m_Progress;
        private int m_PlaySpeed;

        public event EventHandler<IDNameEventArgs> CameraPlayed;
        public event EventHandler<IDNameEventArgs> FilePlayed;
        public event EventHandler PlayedAfterPause;
        public event EventHandler Stoped;
        public event EventHandler Paused;
        public event EventHandler Restarted;
        public event EventHandler<IntEventArgs> Seeked;
        public event EventHandler<SpeedEventArgs> SpeedChanged;
        public event EventHandler<IntEventArgs> Binded;
        public event EventHandler UnBinded;
        /// <summary>
        /// Backing delegates for the explicitly implemented VideoWallPlay events, kept apart from
        /// the public events of the same names.
        /// </summary>
        private EventHandler<VideoWallPlay.IntEventArgs> m_WallSeeked;
        private EventHandler<VideoWallPlay.SpeedEventArgs> m_WallSpeedChanged;

        public TVPlayer()
        {
        }

        public TVPlayer(ScreenWallUnit owner)
        {
            m_Owner = owner;
        }

        public ScreenWallUnit Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// 播放器控制的解码通道：有所属单元时为单元当前的解码通道
        /// </summary>
        public DecodeChannel DecodeChannel
        {
            // The setter always stores the value, but while an owner exists the getter ignores it
            // and returns the owner's channel.
            get { return m_Owner != null ? m_Owner.DecodeChannel : m_DecodeChannel; }
            set { m_DecodeChannel = value; }
        }

        public int Progress
        {
            get { return m_Progress; }
            set { m_Progress = value; }
        }

        public int PlaySpeed
        {
            get { return m_PlaySpeed; }
            set { m_PlaySpeed = value; }
        }

        public bool Sound
        {
            get
            {
                // Reading Sound never creates a decode object. Setting it goes through GetDecode
                // and may create one.
                return DecodeChannel != null && DecodeChannel.VideoDecode != null && DecodeChannel.VideoDecode.Sound;
            }
            set
            {
                IVideoDecode decode = GetDecode();
                if (decode != null)
                {
                    // Clears any callback left by an earlier command, so the reply to this sound
                    // change raises no event.
                    decode.Callback = null;
                    decode.Sound = value;
                }
            }
        }

        /// <summary>
        /// 通道上已有的解码对象；没有时建一个实时解码对象放到通道上
        /// </summary>
        private IVideoDecode GetDecode()
        {
            DecodeChannel channel = DecodeChannel;
            if (channel == null)
            {
                return null;
            }
            // An idle channel gets a real-time TimingVideoDecode. Commands sent to a channel that
            // never played still have an object to go through.
            if (channel.VideoDecode == null)
            {
                channel.VideoDecode = new TimingVideoDecode();
            }
            return channel.VideoDecode;
        }

        #region 播放
        /// <summary>
        /// 在解码通道上播放摄像机：把摄像机的编码器与端口写入实时解码对象，发送解码配置
        /// </summary>
        public void PlayCamera(CameraDevice camera)
        {
            DecodeChannel channel = DecodeChannel;
            if (channel == null || camera == null || camera.EncoderDevice == null)
            {
                return;
            }
            // A new decode object always replaces whatever was on the channel, including its
            // pending callback.
            TimingVideoDecode decode = new TimingVideoDecode();
            decode.PUID = camera.EncoderDevice.ID;
            decode.PuIP = camera.EncoderDevice.IP;
            decode.PuPort = camera.EncoderDevice.ListenPort;
            decode.Port = camera.Port;
            channel.VideoDecode = decode;
            decode.Callback = delegate
            {
                if (CameraPlayed != null)
                {
                    CameraPlayed(this, new IDNameEventArgs(camera));
                }
            };
            LoggingService.Info("TVPlayer play camera " + camera.Name + " on decode channel " + channel.ID);
            // The callback is attached before the config is sent, so CameraPlayed is raised once
            // the decoder confirms.
            decode.SetDecodeConfig();
        }

        /// <summary>
        /// 在解码通道上回放录像文件
        /// </summary>
        public void PlayFile(VideoFile file)
        {
            DecodeChannel channel = DecodeChannel;
            if (channel == null || file == null || file.Camera == null || file.Camera.EncoderDevice == null)
            {
                return;
            }
            FileVideoDecode decode = new FileVideoDecode();
            decode.FileName = file.Name;
            decode.FileSize = file.SourceFileSize.ToString();
            decode.CameraID = file.Camera.ID;
            decode.PUID = file.Camera.EncoderDevice.ID;
            decode.PUIP = file.Camera.EncoderDevice.IP;
            decode.PUPort = file.Camera.EncoderDevice.ListenPort;
            decode.CameraPort = file.Camera.Port;
            // Every new file starts at speed 0 and progress 0, on both the decode object and the
            // player.
            decode.PlaySpeed = m_PlaySpeed = 0;
            decode.Progress = m_Progress = 0;
            channel.VideoDecode = decode;
            decode.Callback = delegate
            {
                // The decode object is marked Playing only after the decoder confirms the file
                // playback.
                decode.PlayingState = FilePlayingState.Playing;
                if (FilePlayed != null)
                {
                    FilePlayed(this, new IDNameEventArgs(file));
                }
            };
            LoggingService.Info("TVPlayer play file " + file.Name + " on decode channel " + channel.ID);
            decode.SetDecodeConfig();
        }

        public void Play()
        {
            // Play resumes the current decode object and raises PlayedAfterPause, not CameraPlayed
            // or FilePlayed.
            Command(delegate { Raise(PlayedAfterPause); }, delegate(IVideoDecode decode) { decode.Play(); });
        }

        public void Stop()
        {
            Command(delegate { Raise(Stoped); }, delegate(IVideoDecode decode) { decode.Stop(); });
        }

        public void Pause()
        {
            Command(delegate { Raise(Paused); }, delegate(IVideoDecode decode) { decode.Pause(); });
        }

        public void Restart()
        {
            Command(delegate { Raise(Restarted); }, delegate(IVideoDecode decode) { decode.Restart(); });
        }

        /// <summary>
        /// 定位到录像的百分比位置
        /// </summary>
        public void Seek(int progress)
        {
            IVideoDecode decode = GetDecode();
            if (decode != null)
            {
                decode.Callback = delegate
                {
                    // The progress copies change only after the decoder confirms. A seek that
                    // fails keeps the previous values. For a non-file decode object, only
                    // m_Progress is updated.
                    m_Progress = progress;
                    if (decode is FileVideoDecode)
                    {
                        (decode as FileVideoDecode).Progress = progress;
                    }
                    if (Seeked != null)
                    {
                        Seeked(this, new IntEventArgs(progress));
                    }
                    if (m_WallSeeked != null)
                    {
                        m_WallSeeked(this, new VideoWallPlay.IntEventArgs(progress));
                    }
                };
                decode.Seek(progress);
            }
        }

        public void IncSpeed()
        {
            // The step is based on m_PlaySpeed, which changes only in the callback. Example: at
            // speed 0, two IncSpeed calls made before any reply both request 1.
            ChangeSpeed(m_PlaySpeed + 1, Speed.Fast);
        }

        public void DecSpeed()
        {
            ChangeSpeed(m_PlaySpeed - 1, Speed.Slow);
        }

        private void ChangeSpeed(int speed, Speed kind)
        {
            IVideoDecode decode = GetDecode();
            if (decode != null)
            {
                decode.Callback = delegate
                {
                    m_PlaySpeed = speed;
                    if (decode is FileVideoDecode)
                    {
                        (decode as FileVideoDecode).PlaySpeed = speed;
                    }
                    if (SpeedChanged != null)
                    {
                        SpeedChanged(this, new SpeedEventArgs(kind));
                    }
                    if (m_WallSpeedChanged != null)
                    {
                        // The module's Speed kind is mapped onto VideoWallPlay's enum for the
                        // interface event.
                        m_WallSpeedChanged(this, new VideoWallPlay.SpeedEventArgs(kind == Speed.Fast ? VideoWallPlay.Speed.Fast : VideoWallPlay.Speed.Slow));
                    }
                };
                decode.Speed(speed);
            }
        }

        /// <summary>
        /// 向通道上的解码对象发送命令，解码器应答成功后执行 callback
        /// </summary>
        private void Command(VideoDecodeCallBack callback, Action<IVideoDecode> send)
        {
            // With no channel there is no decode object. The command is then dropped and no event
            // is raised.
            IVideoDecode decode = GetDecode();
            if (decode != null)
            {
                decode.Callback = callback;
                send(decode);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 分割
        /// <summary>
        /// 把输出通道分成 no 个画面：向解码器发送 BindPuChannels，成功后触发 Binded
        /// </summary>
        public void Bind(int no)
        {
            // Needs an owner with a Screen and an OutputChannel; otherwise the method silently
            // returns.
            OutputChannel output = m_Owner == null || m_Owner.Screen == null ? null : m_Owner.Screen.OutputChannel;
            if (output == null)
            {
                return;
            }
            ProtocolBuilder builder = new ProtocolBuilder("BindPuChannels");
            ProtocolNode param = builder.CreateNode("parameters");
            param.CreateNode("OutputChannel").Value = output.ID;
            // The output ID must be numeric, or int.Parse throws. The bound channel numbers are
            // consecutive from it: ID "3" with no 4 gives channels 3, 4, 5 and 6. A no of 0 or
            // less adds no Channel nodes.
            int cid = int.Parse(output.ID);
            for (int i = cid; i < cid + no; i++)
            {
                param.CreateNode("Channel").Value = i.ToString();
            }
            // no is passed as the async state. AfterBind reads it back to tell a bind reply from
            // an unbind reply.
            Send(output.DecoderDevice, builder.GetXML(), no);
        }

        /// <summary>
        /// 取消分割：向解码器发送 UnBindPuChannel，成功后触发 UnBinded
        /// </summary>
        public void UnBind()
        {
            OutputChannel output = m_Owner == null || m_Owner.Screen == null ? null : m_Owner.Screen.OutputChannel;
            if (output == null)
            {
                return;
            }
            ProtocolBuilder builder = new ProtocolBuilder("UnBindPuChannel");
            ProtocolNode param = builder.CreateNode("parameters");
            param.CreateNode("OutputChannel").Value = output.ID;
            // State 0 makes AfterBind raise UnBinded.
            Send(output.DecoderDevice, builder.GetXML(), 0);
        }

        /// <summary>
        /// 本地登录直接发给解码器的地址和端口，否则经服务器按解码器ID转发
        /// </summary>
        private void Send(DecoderDevice decoder, string xml, object state)
        {
            if (ModuleManager.Instance.IsLocalLogin)
            {
                AgencyService.Proxy.SendAsynMsg(decoder.IP, decoder.ListenPort, xml, state, AfterBind);
            }
            else
            {
                DataService.Proxy.AsyncProcess(decoder.ID, xml, state, AfterBind);
            }
        }

        private void AfterBind(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // On error the failure is logged and shown, and no event is raised.
                LoggingService.Error(e.Error);
                MessageService.ShowError(e.Error.Message);
                return;
            }
            // Any count of 0 or less counts as an unbind. A Bind(0) reply therefore raises
            // UnBinded, not Binded.
            int count = Convert.ToInt32(e.UserState);
            if (count > 0)
            {
                OnBinded(this, new IntEventArgs(count));
            }
            else
            {
                OnUnBinded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Public, so other code can raise Binded and UnBinded without going through a decoder
        /// reply.
        /// </summary>
        public void OnBinded(object sender, IntEventArgs e)
        {
            if (Binded != null)
            {
                Binded(sender, e);
            }
        }

        public void OnUnBinded(object sender, EventArgs e)
        {
            if (UnBinded != null)
            {
                UnBinded(sender, e);
            }
        }
        #endregion

        #region VideoWallPlay.ITVPlayer
        /// <summary>
        /// The interface subscriptions are stored separately from the public events. The Seek and
        /// speed callbacks raise both sets.
        /// </summary>
        event EventHandler<VideoWallPlay.IntEventArgs> VideoWallPlay.ITVPlayer.Seeked
        {
            add { m_WallSeeked += value; }
            remove { m_WallSeeked -= value; }
        }

        event EventHandler<VideoWallPlay.SpeedEventArgs> VideoWallPlay.ITVPlayer.SpeedChanged
        {
            add { m_WallSpeedChanged += value; }
            remove { m_WallSpeedChanged -= value; }
        }
        #endregion
    }
}
