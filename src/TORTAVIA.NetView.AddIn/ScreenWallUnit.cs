/*
 * Shows one pane of a video wall and keeps its picture, video name and state text in step with the
 * decode channel bound to it and with the player that drives it. Player events (camera or file
 * played, pause, resume, stop, bind, unbind) update the pane at once and write the matching state
 * into the channel's current decode. The channel's decode-changed event then pulls that state back
 * through RefreshUIDeeply, marshalled to the UI thread. Binding splits the pane into a container
 * of child panes, collected in SubPlayers; unbinding removes that container and restores the first
 * decode channel of the screen's output.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using ICSharpCode.Core;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.UI.Base.DefaultEditor;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// One pane of a ScreenWall, which can be split into child panes of the same type while bound.
    /// </summary>
    public class ScreenWallUnit : ScreenUnit
    {
        /// <summary>
        /// Set only by the constructor and exposed read-only through Owner.
        /// </summary>
        private ScreenWall m_Owner;
        /// <summary>
        /// Assigned through Player; Bind, UnBind and the pseudo variants call into it, so it must
        /// be set before any of them is used.
        /// </summary>
        private ITVPlayer m_TVPlayer;
        private CameraDevice m_Camera;
        private VideoFile m_VideoFile;
        /// <summary>
        /// Written by RefreshUIDeeply, the camera, file and stop handlers, and OnVacant; read
        /// through Kind.
        /// </summary>
        private PlayerKind m_Kind;
        private DecodeChannel m_DecodeChannel;
        /// <summary>
        /// Created on first use by SubPlayers, filled in OnBind with the child panes of the split
        /// container and emptied in OnUnBind.
        /// </summary>
        private List<ScreenWallUnit> m_SubPlayers;
        /// <summary>
        /// Raised only at the end of RefreshUIDeeply when a channel with a decode is present, never
        /// when the pane goes vacant.
        /// </summary>
        public event EventHandler Refreshed;
        /// <summary>
        /// Raised by the Camera setter only when the reference changes, so the argument may carry a
        /// null camera.
        /// </summary>
        public event EventHandler<IDNameEventArgs> CameraChanged;

        /// <summary>
        /// Local copy of the file playback state, kept in step by the pause, resume and file
        /// handlers and by RefreshUIDeeply; starts as Stopped.
        /// </summary>
        private FilePlayingState m_FilePlayingState = FilePlayingState.Stopped;
        /// <summary>
        /// An empty path makes OnBind build the split container without a context menu path.
        /// </summary>
        private string m_ContextMenuPath = ""; // 上下文菜单路径

        /// <summary>
        /// Delegate used to pass RefreshUIDeeply to Control.Invoke.
        /// </summary>
        private delegate void VoidFun();

        public FilePlayingState FilePlayingState
        {
            get { return m_FilePlayingState; }
        }

        public string ContextMenuPath
        {
            get
            {
                return m_ContextMenuPath;
            }
            set
            {
                m_ContextMenuPath = value;
            }
        }

        public DecodeChannel DecodeChannel
        {
            get { return m_DecodeChannel; }
            // The old channel's handlers are removed before the new one is stored, so a replaced
            // channel no longer drives this pane; assigning the same channel again does nothing
            // and so never subscribes twice.
            set
            {
                if (m_DecodeChannel != value)
                {
                    if (m_DecodeChannel != null)
                    {
                        m_DecodeChannel.VideoDecodeChanged -= new EventHandler(m_DecodeChannel_VideoDecodeChanged);
                        m_DecodeChannel.GetDecodeStateFailed -= new EventHandler<DecodeExceptionEventArgs>(m_DecodeChannel_GetDecodeStateFailed);
                    }
                    m_DecodeChannel = value;
                    if (m_DecodeChannel != null)
                    {
                        m_DecodeChannel.VideoDecodeChanged += new EventHandler(m_DecodeChannel_VideoDecodeChanged);
                        m_DecodeChannel.GetDecodeStateFailed += new EventHandler<DecodeExceptionEventArgs>(m_DecodeChannel_GetDecodeStateFailed);
                    }
                }
            }
        }

        /// <summary>
        /// A failed state query only paints the exception message in red; the image and playing
        /// state stay as they were.
        /// </summary>
        private void m_DecodeChannel_GetDecodeStateFailed(object sender, DecodeExceptionEventArgs e)
        {
            this.PlayStateDescription = e.Exception.Message;
            this.PlayingStateColor = Color.Red;
        }

        /// <summary>
        /// Runs whenever the channel's decode changes or is reassigned, possibly off the UI thread.
        /// </summary>
        private void m_DecodeChannel_VideoDecodeChanged(object sender, EventArgs e)
        {

            // 添加播放控制设值(主要用于工程启动，保存的浏览页设置需要记忆上次应用在大屏的播放控制设置)
            if ((m_DecodeChannel != null) && (m_DecodeChannel.VideoDecode != null) && (m_DecodeChannel.VideoDecode is FileVideoDecode))
            {
                FileVideoDecode f = m_DecodeChannel.VideoDecode as FileVideoDecode;
                // Copies the file decode's progress and speed into the player, so its controls
                // start from the remembered values.
                Player.Progress = f.Progress;
                Player.PlaySpeed = f.PlaySpeed;
            }

            // Invoke blocks until RefreshUIDeeply has run on the UI thread, so the steps below run
            // after the display is refreshed.
            if (!base.InvokeRequired)
            {
                RefreshUIDeeply();
            }
            else
            {
                this.Invoke(new VoidFun(RefreshUIDeeply));
            }

            // 通道交换时直接刷新大屏需要重新添加解码检测事件，需要注意窗格解绑重新绑定同一通道的情况
            DecodeChannel d = sender as DecodeChannel;
            // The sender is cast without a check and must be a DecodeChannel. Removing before
            // adding keeps exactly one subscription even when the same decode is bound again.
            if (d.VideoDecode != null)
            {
                d.VideoDecode.CommunicationFailed -= new EventHandler<DecodeExceptionEventArgs>(VideoDecode_CommunicationFailed);
                d.VideoDecode.CommunicationFailed += new EventHandler<DecodeExceptionEventArgs>(VideoDecode_CommunicationFailed);
            }
        }

        /// <summary>
        /// 视频解码通信失败触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VideoDecode_CommunicationFailed(object sender, DecodeExceptionEventArgs e)
        {
            // Only failures from the decode currently bound to this pane change the display;
            // events from a decode that has since been replaced are ignored.
            IVideoDecode iv = sender as IVideoDecode; // 20100311 防止乱序导出的关闭解码服务已关闭的问题
            if ((iv != null) && (m_DecodeChannel != null) && (m_DecodeChannel.VideoDecode != null) && (iv == m_DecodeChannel.VideoDecode))
            {
                this.PlayStateDescription = e.Exception.Message;
                this.PlayingStateColor = Color.Red;

                this.Image = ResourceService.GetBitmap("ScreenWall.Vacant");

                // Putting the decode back into Init or Stopped makes later refreshes and IsStopped
                // report the pane as stopped.
                if (m_DecodeChannel.VideoDecode is TimingVideoDecode) // 设置状态，防止误报
                {
                    (m_DecodeChannel.VideoDecode as TimingVideoDecode).State = DecodeState.Init;
                }
                else if (m_DecodeChannel.VideoDecode is FileVideoDecode)
                {
                    (m_DecodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Stopped;
                }
            }
        }

        /// <summary>
        /// Stores the owner only; Player and DecodeChannel are assigned separately afterwards.
        /// </summary>
        public ScreenWallUnit(ScreenWall sw)
        {
            m_Owner = sw;
        }

        public ScreenWall Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// 刷新解码通道所影响的UI数据
        /// </summary>
        public void RefreshUIDeeply()
        {
            // With no channel or no decode the pane is blanked by OnVacant. Otherwise the text
            // starts from DecodeInfo and is then overridden by decode type. For example, a timing
            // decode in state Based keeps DecodeInfo's state text and only switches the image to
            // Play, while state None replaces the text with Playing.
            if ((m_DecodeChannel != null) && (m_DecodeChannel.VideoDecode != null))
            {
                this.PlayingStateColor = Color.White;
                // A missing DecodeInfo gives the Unknown name and an empty state text.
                if (m_DecodeChannel.VideoDecode.DecodeInfo != null)
                {
                    this.VideoName = m_DecodeChannel.VideoDecode.DecodeInfo.VideoName;
                    this.PlayStateDescription = m_DecodeChannel.VideoDecode.DecodeInfo.PlayingState;
                }
                else
                {
                    this.VideoName = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Unknown");
                    this.PlayStateDescription = String.Empty;
                }

                // A timing decode means live camera video: its camera is adopted and any
                // remembered file is dropped.
                if (m_DecodeChannel.VideoDecode is TimingVideoDecode)
                {
                    TimingVideoDecode i = m_DecodeChannel.VideoDecode as TimingVideoDecode;
                    this.Camera = i.Camera;
                    m_VideoFile = null;
                    m_Kind = PlayerKind.PlayingCamera;
                    // None is treated as playing here, matching what the camera-played handler
                    // writes into the decode.
                    if (i.State == DecodeState.None) // 判定正在播放
                    {
                        this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Playing");
                        this.Image = ResourceService.GetBitmap("ScreenWall.Play");
                    }
                    else if (i.State == DecodeState.Init)
                    {
                        this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Stop");
                        this.Image = ResourceService.GetBitmap("ScreenWall.Vacant");
                    }
                    else if ((i.State == DecodeState.Based) || (i.State == DecodeState.Alived)) // 解码服务返回值定义，已定位、已播放都是视频正常播放
                    {
                        // States other than None, Init, Based and Alived leave the image unchanged
                        // and keep DecodeInfo's text.
                        this.Image = ResourceService.GetBitmap("ScreenWall.Play");
                    }
                }
                else if (m_DecodeChannel.VideoDecode is FileVideoDecode)
                {
                    // A file decode clears the camera but leaves m_VideoFile untouched; only the
                    // Paused, Playing and Stopped states change the image, text and
                    // m_FilePlayingState.
                    FileVideoDecode i = m_DecodeChannel.VideoDecode as FileVideoDecode;

                    // 记忆解码状态
                    if (i != null)
                    {
                        this.Camera = null;
                        m_Kind = PlayerKind.PlayingFile;
                        if (i.PlayingState == FilePlayingState.Paused)
                        {
                            this.Image = ResourceService.GetBitmap("ScreenWall.Pause");
                            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Pause");
                            m_FilePlayingState = FilePlayingState.Paused;
                        }
                        else if (i.PlayingState == FilePlayingState.Playing)
                        {
                            this.Image = ResourceService.GetBitmap("ScreenWall.Play");
                            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Playing");
                            m_FilePlayingState = FilePlayingState.Playing;
                        }
                        else if (i.PlayingState == FilePlayingState.Stopped)
                        {
                            this.Image = ResourceService.GetBitmap("ScreenWall.Vacant");
                            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Stop");
                            m_FilePlayingState = FilePlayingState.Stopped;
                        }
                    }
                }

                // Subscribers are told only after a refresh with a valid decode.
                if (Refreshed != null)
                {
                    Refreshed(this, EventArgs.Empty);
                }
            }
            else
            {
                OnVacant();
            }
        }

        //绑定RTSP下屏幕拼接的TVWall中所选的Display过程
        public void Bind(int No)
        {
            // Bind needs an output channel holding at least No decode channels. With 4 channels,
            // No = 4 passes and No = 5 shows the unsupported message. The split itself happens
            // later, when the player's Binded event reaches OnBind.
            if (this.Screen.OutputChannel == null || this.Screen.OutputChannel.DecodeChannels.Count < No)
            {
                MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.NoSupportOperation"));
                return;
            }

            m_TVPlayer.Bind(No);
        }

        //解绑RTSP下屏幕拼接的TVWall中所选的Display过程
        public void UnBind()
        {
            // The request is forwarded only while the pane is split; an unsplit pane ignores it.
            if (SubPlayers.Count > 0)
            {
                m_TVPlayer.UnBind();
            }
        }

        /// <summary>
        /// Calls the player's OnBinded with num wrapped in IntEventArgs, skipping the
        /// output-channel check that Bind performs.
        /// </summary>
        public void PseudoBind(int num)
        {
            m_TVPlayer.OnBinded(m_TVPlayer, new IntEventArgs(num));
        }

        public void PseudoUnBind()
        {
            // Passes null event args.
            m_TVPlayer.OnUnBinded(m_TVPlayer, null);
        }

        /// <summary>
        /// Completion handler for a bind request: an error is logged and shown, otherwise the split
        /// count travels in UserState. Any exception thrown while splitting is logged rather than
        /// passed on.
        /// </summary>
        private void AfterBind(object sender, AsyncProcessCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    LoggingService.Error(e.Error);
                    MessageService.ShowError(e.Error.Message);
                    return;
                }

                // UserState must hold a boxed int; anything else throws, and the catch below logs
                // it.
                int num = (int)e.UserState;

                OnBind(num);
            }
            catch (Exception e2)
            {
                LoggingService.Error(e2);
            }
        }

        /// <summary>
        /// An existing split is torn down first, so binding again replaces the split rather than
        /// nesting a second container.
        /// </summary>
        private void OnBind(int num)
        {
            if (SubPlayers.Count > 0)
            {
                OnUnBind();
            }

            // The channel is cleared through the field, not the property, so no handler is removed
            // here; OnVacant then blanks the display.
            m_DecodeChannel = null; //断开通道，准备重新绑定
            OnVacant();

            ScreenUnitContainer suc;

            // The container gets the context menu path only when one was set.
            if (m_ContextMenuPath.Length > 0)
            {
                suc = new ScreenUnitContainer(num, Screen, m_ContextMenuPath);
            }
            else
            {
                suc = new ScreenUnitContainer(num, Screen);
            }

            // Fills the pane and is brought to the front so it covers this pane's own display;
            // layout is forced before its children are scanned.
            suc.Dock = DockStyle.Fill;
            this.Controls.Add(suc);
            suc.BringToFront();
            suc.PerformLayout();

            // Only the container's direct children that are ScreenWallUnit instances are
            // collected, in the container's Controls order.
            foreach (Control control in suc.Controls)
            {
                if (control is ScreenWallUnit)
                {
                    SubPlayers.Add((control as ScreenWallUnit));
                }
            }

            //进入Split状态就选中第一个子Player
            if (this.Parent is ScreenWallUnitManager)
            {
                (Parent as ScreenWallUnitManager).SelectedItem = SubPlayers[0];
            }
        }

        /// <summary>
        /// Empties SubPlayers, then removes and disposes the first ScreenUnitContainer child and
        /// restores the channel and selection.
        /// </summary>
        private void OnUnBind()
        {
            SubPlayers.Clear();
            foreach (Control control in this.Controls)
            {
                if (control is ScreenUnitContainer)
                {
                    this.Controls.Remove(control);
                    control.Dispose();
                    // The first decode channel of the screen's output is restored through the
                    // field, so the property's handler swap does not run.
                    m_DecodeChannel = Screen.OutputChannel.DecodeChannels[0];

                    if (this.Parent is ScreenWallUnitManager)
                    {
                        (Parent as ScreenWallUnitManager).SelectedItem = this;
                    }
                    // Leaving the loop right after Remove means the changed Controls collection is
                    // never enumerated again.
                    break;
                }
            }
        }

        /// <summary>
        /// Completion handler for an unbind request, using the same error and exception handling as
        /// AfterBind.
        /// </summary>
        private void AfterUnBind(object sender, AsyncProcessCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    LoggingService.Error(e.Error);
                    MessageService.ShowError(e.Error.Message);
                    return;
                }
                OnUnBind();
            }
            catch (Exception e2)
            {
                LoggingService.Error(e2);
            }
        }

        public ITVPlayer Player
        {
            get { return m_TVPlayer; }
            // A new player gets the nine handlers below; assigning the same instance again does
            // nothing.
            set
            {
                if (m_TVPlayer != value)
                {
                    m_TVPlayer = value;

                    this.Player.CameraPlayed += new EventHandler<IDNameEventArgs>(TVPlayer_CameraPlayed);
                    this.Player.FilePlayed += new EventHandler<IDNameEventArgs>(TVPlayer_FilePlayed);
                    this.Player.PlayedAfterPause += new EventHandler(TVPlayer_PlayedAfterPause);
                    this.Player.Stoped += new EventHandler(TVPlayer_Stopped);
                    this.Player.Paused += new EventHandler(TVPlayer_Paused);
                    this.Player.Seeked += new EventHandler<IntEventArgs>(TVPlayer_Seeked);
                    this.Player.SpeedChanged += new EventHandler<SpeedEventArgs>(TVPlayer_SpeedChanged);
                    this.Player.Binded += new EventHandler<IntEventArgs>(TVPlayer_Binded);
                    this.Player.UnBinded += new EventHandler(TVPlayer_UnBinded);
                }
            }
        }

        /// <summary>
        /// Changing the camera raises CameraChanged; the same reference again raises nothing.
        /// </summary>
        public CameraDevice Camera
        {
            get { return m_Camera; }
            set
            {
                if (m_Camera != value)
                {
                    m_Camera = value;

                    if (CameraChanged != null)
                    {
                        CameraChanged(this, new IDNameEventArgs(m_Camera));
                    }
                }
            }
        }

        public VideoFile VideoFile
        {
            get { return m_VideoFile; }
        }

        public PlayerKind Kind
        {
            get { return m_Kind; }
        }

        /// <summary>
        /// Never returns null, so callers can test Count without a null check.
        /// </summary>
        public List<ScreenWallUnit> SubPlayers
        {
            get
            {
                if (m_SubPlayers == null)
                {
                    m_SubPlayers = new List<ScreenWallUnit>();
                }
                return m_SubPlayers;
            }
        }

        /// <summary>
        /// True only when a channel is bound and it has a decode.
        /// </summary>
        public bool IsValid()
        {
            if ((m_DecodeChannel != null) && (m_DecodeChannel.VideoDecode != null))
                return true;

            return false;
        }

        /// <summary>
        /// For a file decode, any state other than Playing counts as not playing. For a timing
        /// decode, only None, Based and Alived count as playing, so Waiting gives true. Any other
        /// decode type gives false, the same as IsPlaying.
        /// </summary>
        public bool IsNotPlaying()
        {
            IVideoDecode decode = this.DecodeChannel.VideoDecode;
            if (decode is FileVideoDecode)
            {
                return !((decode as FileVideoDecode).PlayingState == FilePlayingState.Playing);
            }
            else if (decode is TimingVideoDecode)
            {
                return !((decode.State == DecodeState.None) || (decode.State == DecodeState.Based) || (decode.State == DecodeState.Alived));
            }

            return false;
        }

        /// <summary>
        /// Uses the same state sets as IsNotPlaying; any other decode type gives false.
        /// </summary>
        public bool IsPlaying()
        {
            IVideoDecode decode = this.DecodeChannel.VideoDecode;
            if (decode is FileVideoDecode)
            {
                return (decode as FileVideoDecode).PlayingState == FilePlayingState.Playing;
            }
            else if (decode is TimingVideoDecode)
            {
                return ((decode.State == DecodeState.None) || (decode.State == DecodeState.Based) || (decode.State == DecodeState.Alived));
            }

            return false;
        }

        /// <summary>
        /// A file decode also counts as stopped when its base State is Waiting; a timing decode
        /// counts as stopped in Init or Waiting.
        /// </summary>
        public bool IsStopped()
        {
            IVideoDecode decode = this.DecodeChannel.VideoDecode;
            if (decode is FileVideoDecode)
            {
                return ((decode as FileVideoDecode).PlayingState == FilePlayingState.Stopped) || (decode.State == DecodeState.Waiting);
            }
            else if (decode is TimingVideoDecode)
            {
                return ((decode.State == DecodeState.Init) || (decode.State == DecodeState.Waiting));
            }

            return false;
        }

        /// <summary>
        /// Only a file decode can be paused.
        /// </summary>
        public bool IsPaused()
        {
            IVideoDecode decode = this.DecodeChannel.VideoDecode;
            return decode is FileVideoDecode && (decode as FileVideoDecode).PlayingState == FilePlayingState.Paused;
        }

        /// <summary>
        /// Switches the pane to file playback and shows the request text until the decode reports
        /// back.
        /// </summary>
        private void TVPlayer_FilePlayed(object sender, IDNameEventArgs e)
        {
            VideoFile videof = e.Item as VideoFile;
            if (videof != null)
            {
                this.Image = ResourceService.GetBitmap("ScreenWall.Play");
                m_Kind = PlayerKind.PlayingFile;
                m_FilePlayingState = FilePlayingState.Playing;
                // For a file named clip1, the name becomes the FilePlayback string, a space, then
                // clip1.
                this.VideoName = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.FilePlayback") + " " + videof.Name;
                this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.RequestVideo");
                m_VideoFile = videof;
                this.Camera = null;

                // Writing Playing into the file decode keeps later refreshes and IsPlaying
                // consistent with this handler.
                if ((this.DecodeChannel.VideoDecode != null) && (this.DecodeChannel.VideoDecode is FileVideoDecode))
                {
                    (this.DecodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Playing;
                }
            }
        }

        /// <summary>
        /// Switches the pane to live camera video; other item types are ignored.
        /// </summary>
        private void TVPlayer_CameraPlayed(object sender, IDNameEventArgs e)
        {
            CameraDevice camera = e.Item as CameraDevice;
            if (camera != null)
            {
                this.Image = ResourceService.GetBitmap("ScreenWall.Play");
                m_Kind = PlayerKind.PlayingCamera;
                this.VideoName = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.RealtimeVideo") + " " + camera.Name;
                this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.RequestVideo");
                this.Camera = camera;
                m_VideoFile = null;

                // Sets None, which RefreshUIDeeply and IsPlaying treat as playing.
                if ((this.DecodeChannel.VideoDecode != null) && (this.DecodeChannel.VideoDecode is TimingVideoDecode))
                {
                    (this.DecodeChannel.VideoDecode as TimingVideoDecode).State = DecodeState.None;
                }                
            }
        }

        /// <summary>
        /// m_FilePlayingState becomes Paused even when the decode is not a file decode.
        /// </summary>
        private void TVPlayer_Paused(object sender, EventArgs e)
        {
            this.Image = ResourceService.GetBitmap("ScreenWall.Pause");
            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Pause");

            if ((this.DecodeChannel.VideoDecode != null) && (this.DecodeChannel.VideoDecode is FileVideoDecode))
            {
                (this.DecodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Paused;
            }
            m_FilePlayingState = FilePlayingState.Paused;
        }

        /// <summary>
        /// Mirrors the pause handler, returning both the decode and the local state to Playing.
        /// </summary>
        private void TVPlayer_PlayedAfterPause(object sender, EventArgs e)
        {
            this.Image = ResourceService.GetBitmap("ScreenWall.Play");
            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Playing");
            
            if ((this.DecodeChannel.VideoDecode != null) && (this.DecodeChannel.VideoDecode is FileVideoDecode))
            {
                (this.DecodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Playing;
            }
            m_FilePlayingState = FilePlayingState.Playing;
        }

        /// <summary>
        /// Resets the decode to Init or Stopped by type and clears the camera and file. Unlike
        /// OnVacant, it keeps VideoName and leaves m_FilePlayingState unchanged.
        /// </summary>
        private void TVPlayer_Stopped(object sender, EventArgs e)
        {
            this.Image = ResourceService.GetBitmap("ScreenWall.Vacant");

            m_Kind = PlayerKind.Vacant;
            this.PlayStateDescription = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderService.Stop");

            if (this.DecodeChannel.VideoDecode != null)
            {
                if (this.DecodeChannel.VideoDecode is TimingVideoDecode)
                {
                    (this.DecodeChannel.VideoDecode as TimingVideoDecode).State = DecodeState.Init;
                }
                else if (this.DecodeChannel.VideoDecode is FileVideoDecode)
                {
                    (this.DecodeChannel.VideoDecode as FileVideoDecode).PlayingState = FilePlayingState.Stopped;
                }
            }
            
            this.Camera = null;
            m_VideoFile = null;
        }

        /// <summary>
        /// Blanks the display and local state without touching any decode, since callers reach it
        /// when no decode is bound or the channel was just cleared.
        /// </summary>
        private void OnVacant()
        {
            this.Image = ResourceService.GetBitmap("ScreenWall.Vacant");
            m_Kind = PlayerKind.Vacant;
            m_FilePlayingState = FilePlayingState.Stopped;
            this.VideoName = String.Empty;
            this.PlayStateDescription = String.Empty;
            this.Camera = null;
            m_VideoFile = null;
        }

        /// <summary>
        /// Only logs; the parameter is written as a percentage.
        /// </summary>
        private void TVPlayer_Seeked(object sender, IntEventArgs e)
        {
            LoggingService.Info("ScreenWallUnit seek success to: " + e.Param + "%");	
        }

        /// <summary>
        /// Only logs the requested speed.
        /// </summary>
        private void TVPlayer_SpeedChanged(object sender, SpeedEventArgs e)
        {
            LoggingService.Info("ScreenWallUnit set speed command: " + e.Speed.ToString());         
        }

        /// <summary>
        /// The player's unbind event removes the split container.
        /// </summary>
        private void TVPlayer_UnBinded(object sender, EventArgs e)
        {
            OnUnBind();
        }

        /// <summary>
        /// The player's bind event carries the number of child panes to create.
        /// </summary>
        private void TVPlayer_Binded(object sender, IntEventArgs e)
        {
            OnBind(e.Param);
        }
    }
}
