/*
 * Wraps the player control NetViewPlay1 as one video window. It covers live camera playback,
 * pan-tilt control, presets, snapshots, recording, sound, local zoom, patrol, and playback or
 * download of recorded files. Initialize must run first: it connects the player to a server and
 * creates the StateManager, and live playback is refused until then. The player's notifications
 * and its mouse and keyboard callbacks are turned into this control's events and into standard
 * WinForms events. Live video, file playback through VideoFilePlayBack and patrol share state such
 * as the current camera, the recording flag and the playback state, and nearly every change ends
 * in UpdateStateBar.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using AxNETVIEWPLAYERADVLib;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 视频播放窗口: 包装播放控件 NetViewPlay1, 提供实时播放、云台控制、预置位、抓图、录像、声音、
    /// 局部放大、巡回和录像文件的回放与下载.
    /// </summary>
    public class ViewPlay : UserControl, IViewPlay, IControlContest
    {
        #region 成员变量
        /// <summary>
        /// 播放控件
        /// </summary>
        protected internal AxNetViewPlay NetViewPlay1;
        /// <summary>
        /// 是否正在录像
        /// </summary>
        protected bool m_IsRecording;
        /// <summary>
        /// 云台是否在自动巡航
        /// </summary>
        internal bool m_IsPanAutoRun;

        /// <summary>
        /// Connection values stored by Initialize, with null replaced by an empty string; playing,
        /// control and preset calls reuse them.
        /// </summary>
        private string m_ServerIP = "";
        private int m_ServerPort;
        private string m_UserId = "";
        private bool m_Initialized;
        /// <summary>
        /// The live camera, or null when no live video plays; file playback never sets it.
        /// </summary>
        private CameraDevice m_CameraDevice;
        /// <summary>
        /// Set even when starting the camera fails, so PlayVideo() without arguments retries the
        /// same camera.
        /// </summary>
        private CameraDevice m_LastCameraDevice;
        /// <summary>
        /// The last state reported by the player; it is Stop until the first notification arrives.
        /// </summary>
        private PlayState m_PlatState = PlayState.Stop;
        private PlatStates m_PlatStateIsNormal = PlatStates.Normal;
        private double m_DataRate;
        private double m_LoseDataRate;
        private bool m_Sound;
        private bool m_Selected;
        private bool m_IsShowStateBar = true;
        private bool m_EnableSavePicture = true;
        private bool m_EnableSaveVideo = true;
        private bool m_IsAutoContextMenu = true;
        private bool m_EnableControlFromScreen;
        private bool m_EnableRecodeCover;
        private bool m_ShowPicInPic;
        private int m_VideoNo;
        /// <summary>
        /// The name passed when recording started, kept so StopRecordVideo passes the same name and
        /// checks that file.
        /// </summary>
        private string m_RecordingFile = "";
        private PlayModel m_PlayModel = PlayModel.Fluency;
        private VideoMagnify m_PartMagnifyState = VideoMagnify.Stop;
        /// <summary>
        /// The current patrol object. Non-null means patrolling, and its description is shown in
        /// the status bar.
        /// </summary>
        private object m_Patrolor;
        private object m_LastPatrolor;
        private string m_PatrolDescription = "";
        /// <summary>
        /// Speed percent for directional moves; it is passed on only when it lies between 1 and 100
        /// (see HasSpeed).
        /// </summary>
        private int m_ControlSpeed = 50;
        private Power m_LightPower = Power.Off;
        private Power m_FanPower = Power.Off;
        private Power m_WiperPower = Power.Off;
        private Power m_HeaterPower = Power.Off;
        private Power m_AUXPower = Power.Off;
        /// <summary>
        /// Display value for playback speed. The Speed setter keeps it between 1/16 and 16, and
        /// BeforeFile resets it to 1.
        /// </summary>
        private double m_FilePlaySpeed = 1.0;
        private double m_FilePlayPercent;
        /// <summary>
        /// Tracks the left button between down and up, so the synthesized MouseMove events report a
        /// drag.
        /// </summary>
        private bool m_LeftButtonDown;

        private Color m_PlayingSelectedFrameColor = Resource.ActivatedFrameColor;
        private Color m_StoppedSelectedFrameColor = Resource.SelectedDeActivatedFrameColor;
        private Color m_DefaultFrameColor = Resource.FrameColor;
        private Color m_DeactivateSelectedFrameColor = Resource.DeActivatedFrameColor;

        private Control m_StateBar;
        /// <summary>
        /// UpdateStateBar always writes to this bar, even when StateBar has been set to another
        /// control.
        /// </summary>
        private readonly ViewPlayStateBar m_DefaultStateBar = new ViewPlayStateBar();
        private readonly PTZControler m_PTZ;
        private readonly VideoFilePlayBack m_FilePlayBack;
        private readonly MouseFunctionManager m_MouseFunctions = new MouseFunctionManager();
        private readonly IconManager m_IconManager;
        /// <summary>
        /// Created on the first Initialize and kept afterwards; state reads fall back to RealPlay
        /// while it is null.
        /// </summary>
        private StateManager m_StateManager;
        private System.Windows.Forms.Timer m_SavePictureTimer = new System.Windows.Forms.Timer();
        #endregion

        #region 构造方法
        public ViewPlay()
        {
            SuspendLayout();
            NetViewPlay1 = new AxNetViewPlay();
            NetViewPlay1.Dock = DockStyle.Fill;
            NetViewPlay1.Name = "NetViewPlay1";
            Controls.Add(NetViewPlay1);
            // Set after the player is added, so the setter places the bar behind the player in the
            // collection; see the StateBar setter.
            StateBar = m_DefaultStateBar;
            BackColor = Color.Black;
            // A default of 352 by 288 pixels, used until a parent docks or resizes the window.
            Size = new Size(352, 288);
            AllowDrop = true;
            ResumeLayout(false);

            // Both helpers receive this window; m_PTZ serves the pan-tilt and power members, and
            // m_FilePlayBack serves file playback and download.
            m_PTZ = new PTZControler(this);
            m_FilePlayBack = new VideoFilePlayBack(this);
            m_FilePlayBack.PlayStateChanged += new EventHandler<FilePlayStateChangedArgs>(m_FilePlayBack_PlayStateChanged);

            m_MouseFunctions.Owner = this;
            // Each mouse mode is registered with its handler object; MouseFunctionState switches
            // between them.
            m_MouseFunctions.Add(MouseFunction.Normal, new NormalMouseFunction());
            m_MouseFunctions.Add(MouseFunction.Magnify, new MagnifyMouseFunction());
            m_MouseFunctions.Add(MouseFunction.Control, new MouseControlFunction());

            m_IconManager = new IconManager(this);
            // The icon manager is notified of every player state change through StateChange.
            StateChange += new EventHandler<StateEventArgs>(m_IconManager.OnPlatState);

            NetViewPlay1.NotifyPlatState += new _INetViewPlayEvents_NotifyPlatStateEventHandler(NetViewPlay1_NotifyPlatState);
            NetViewPlay1.NotifyDataRate += new _INetViewPlayEvents_NotifyDataRateEventHandler(NetViewPlay1_NotifyDataRate);
            NetViewPlay1.NotifyDataLoseRate += new _INetViewPlayEvents_NotifyDataLoseRateEventHandler(NetViewPlay1_NotifyDataLoseRate);
            NetViewPlay1.NotifyFilePercent += new _INetViewPlayEvents_NotifyFilePercentEventHandler(NetViewPlay1_NotifyFilePercent);
            NetViewPlay1.NotifyParameter += new _INetViewPlayEvents_NotifyParameterEventHandler(NetViewPlay1_NotifyParameter);
            NetViewPlay1.NotifySelectRECT += new _INetViewPlayEvents_NotifySelectRECTEventHandler(NetViewPlay1_NotifySelectRECT);
            NetViewPlay1.NotifySnapComplete += new _INetViewPlayEvents_NotifySnapCompleteEventHandler(NetViewPlay1_NotifySnapComplete);
            // The player reports mouse and key input through its own callbacks. These are turned
            // into the standard OnMouseDown, OnKeyDown and similar calls, so code can subscribe to
            // ViewPlay's ordinary WinForms events.
            NetViewPlay1.LButtonDown += new _INetViewPlayEvents_LButtonDownEventHandler(NetViewPlay1_LButtonDown);
            NetViewPlay1.LButtonUp += new _INetViewPlayEvents_LButtonUpEventHandler(NetViewPlay1_LButtonUp);
            NetViewPlay1.RButtonDown += new _INetViewPlayEvents_RButtonDownEventHandler(NetViewPlay1_RButtonDown);
            NetViewPlay1.RButtonUp += new _INetViewPlayEvents_RButtonUpEventHandler(NetViewPlay1_RButtonUp);
            NetViewPlay1.MouseMoveEvent += new _INetViewPlayEvents_MouseMoveEventHandler(NetViewPlay1_MouseMoveEvent);
            NetViewPlay1.LButtonDblClk += new EventHandler(NetViewPlay1_LButtonDblClk);
            NetViewPlay1.KeyDownEvent += new _INetViewPlayEvents_KeyDownEventHandler(NetViewPlay1_KeyDownEvent);
            NetViewPlay1.KeyUpEvent += new _INetViewPlayEvents_KeyUpEventHandler(NetViewPlay1_KeyUpEvent);
            NetViewPlay1.DragEnter += new DragEventHandler(NetViewPlay1_DragEnter);
            NetViewPlay1.DragDrop += new DragEventHandler(NetViewPlay1_DragDrop);
            // Entering the player counts as entering this control, so Enter handlers on ViewPlay
            // run.
            NetViewPlay1.Enter += delegate { OnEnter(EventArgs.Empty); };
        }
        #endregion

        #region 事件
        public event EventHandler BeforeInitialize;
        public event EventHandler AfterInitialize;
        public event EventHandler BeforeUnInitialize;
        public event EventHandler AfterUnInitialize;
        public event EventHandler<RecordEventArgs> BeforeRecording;
        public event EventHandler<RecordEventArgs> AfterRecording;
        public event EventHandler<PictureSavedEventArgs> PictureSaved;
        public event EventHandler SoundChanged;
        public event EventHandler<StateEventArgs> StateChange;
        public event EventHandler<DataRateEventArgs> ReceivingDataRate;
        public event EventHandler<DataLoseRateArgs> LosingDataRate;
        public event EventHandler<NotifySelectRECTArgs> NotifySelectRECT;
        public event EventHandler<MagnifyEventArgs> MagnifyChanged;
        public event EventHandler BeforePlayAction;
        public event EventHandler AfterPlayAction;
        public event EventHandler BeforeStopAction;
        public event EventHandler AfterStopAction;
        public event EventHandler<MouseFunctionStateChangingEventArgs> MouseFunctionStateChanging;
        public event EventHandler BeforePlayVideo;
        public event EventHandler AfterPlayVideo;
        public event EventHandler BeforeStopVideo;
        public event EventHandler AfterStopVideo;
        public event EventHandler<PlayStateChangedEventArgs> PlayStateChanged;
        public event EventHandler<PlayFilePercentArgs> FilePlayingPercent;
        public event EventHandler<FileDownloadingParatArgs> FileDownloadingPara;
        public event EventHandler FilePlayBack;
        public event EventHandler PauseFilePlayBack;
        public event EventHandler StopFilePlayBack;
        public event EventHandler<MoveToOffsetArgs> MoveToOffset;
        public event EventHandler<FilePlayStateChangedArgs> FilePlayStateChanged;
        public event EventHandler<EventArgs> CapturedChanged;
        public event EventHandler<EntityEventArgs<Role>> RequestFailed;
        public event EventHandler<EventArgs> LockedChanged;
        public event EventHandler<EntityEventArgs<Role>> LockFailed;
        public event EventHandler<KickedEventArgs> Kicked;

        /// <summary>
        /// Null-checks the handler and invokes it with this window as sender; used for events that
        /// carry plain EventArgs.
        /// </summary>
        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Virtual, so subclasses can add work to rate reports; listeners always get this window as
        /// sender, whatever sender was passed in.
        /// </summary>
        protected virtual void OnNotifyDataRate(object sender, DataRateEventArgs e)
        {
            if (ReceivingDataRate != null) ReceivingDataRate(this, e);
        }

        protected virtual void OnFilePlayingPercent(object sender, PlayFilePercentArgs e)
        {
            if (FilePlayingPercent != null) FilePlayingPercent(this, e);
        }

        protected virtual void OnFilePlayStateChanged(FilePlayStateChangedArgs e)
        {
            if (FilePlayStateChanged != null) FilePlayStateChanged(this, e);
        }

        protected virtual void OnAfterStopAction(EventArgs e)
        {
            Raise(AfterStopAction, e);
        }

        /// <summary>
        /// Marks the state manager as in file playback and shows the file's camera on the player;
        /// with no open file, ShowPlaying receives null and does nothing.
        /// </summary>
        internal void OnFilePlayBack(object sender, EventArgs e)
        {
            if (m_StateManager != null) m_StateManager.State = ViewPlayStates.FilePlayBack;
            ShowPlaying(m_FilePlayBack.VideoFile != null ? m_FilePlayBack.VideoFile.Camera : null);
            Raise(FilePlayBack, e);
        }

        internal void OnStopFilePlayBack(object sender, EventArgs e)
        {
            // StopFilePlayBack listeners run first, then the state returns to RealPlay and the bar
            // is redrawn. AfterStopAction comes last; live StopVideo ends with the same event, so
            // one handler can react to both kinds of stop.
            Raise(StopFilePlayBack, e);
            if (m_StateManager != null) m_StateManager.State = ViewPlayStates.RealPlay;
            UpdateStateBar();
            OnAfterStopAction(e);
        }

        internal void OnPauseFilePlayBack(object sender, EventArgs e)
        {
            // Only re-raises the event; the pause itself is done by the playback helper.
            Raise(PauseFilePlayBack, e);
        }

        internal void OnMoveToOffSet(object sender, MoveToOffsetArgs e)
        {
            if (MoveToOffset != null) MoveToOffset(this, e);
        }

        internal void OnPlayStateChanged(object sender, PlayStateChangedEventArgs e)
        {
            if (PlayStateChanged != null) PlayStateChanged(this, e);
        }

        protected internal void OnPictureSaved(object sender, PictureSavedEventArgs e)
        {
            if (PictureSaved != null) PictureSaved(this, e);
        }

        /// <summary>
        /// The bar is refreshed before listeners run, so the recording mark reflects the flag
        /// already set by the caller.
        /// </summary>
        protected internal void OnBeforeRecording(object sender, RecordEventArgs e)
        {
            UpdateStateBar();
            if (BeforeRecording != null) BeforeRecording(this, e);
        }

        protected internal void OnAfterRecording(object sender, RecordEventArgs e)
        {
            UpdateStateBar();
            if (AfterRecording != null) AfterRecording(this, e);
        }

        protected internal void OnSoundChanged(object sender, EventArgs e)
        {
            // Refreshes the sound mark on the bar before SoundChanged listeners run.
            UpdateStateBar();
            Raise(SoundChanged, e);
        }
        #endregion

        #region 播放控件的事件
        void NetViewPlay1_NotifyPlatState(object sender, _INetViewPlayEvents_NotifyPlatStateEvent e)
        {
            // The raw code is mapped to a PlayState and passed to StateChange listeners, including
            // the icon manager, before any playback cleanup.
            m_PlatState = PlayState.GetStateBy(e.platState);
            if (StateChange != null) StateChange(this, new StateEventArgs(m_PlatState));
            // 录像文件播放或下载到头时,播放器报告停止
            if (e.platState == (int)PlayStateType.Stop && m_FilePlayBack.PlayState != FilePlayBackState.Stop)
            {
                // The file is read before the playback state is set to Stop, and its playing flag
                // is then cleared. The stop events follow. A Stop report during live video, with
                // no file playback running, skips this block.
                AbstractVideoFile file = m_FilePlayBack.VideoFile;
                m_FilePlayBack.PlayState = FilePlayBackState.Stop;
                if (file != null) file.UpdatePlayingState(false);
                OnStopFilePlayBack(this, EventArgs.Empty);
            }
            // Runs for every report, so the bar always shows the newest player state.
            UpdateStateBar();
        }

        void NetViewPlay1_NotifyDataRate(object sender, _INetViewPlayEvents_NotifyDataRateEvent e)
        {
            m_DataRate = e.dataRate;
            // Each rate report is stored for DataRate and the bar, then raised to listeners.
            OnNotifyDataRate(this, new DataRateEventArgs(m_DataRate));
            UpdateStateBar();
        }

        void NetViewPlay1_NotifyDataLoseRate(object sender, _INetViewPlayEvents_NotifyDataLoseRateEvent e)
        {
            // Stored for LoseDataRate and raised, but not shown on the bar.
            m_LoseDataRate = e.dataloserate;
            if (LosingDataRate != null) LosingDataRate(this, new DataLoseRateArgs(m_LoseDataRate));
        }

        void NetViewPlay1_NotifyFilePercent(object sender, _INetViewPlayEvents_NotifyFilePercentEvent e)
        {
            // The player's percent is scaled to a fraction, so 37 becomes 0.37; dividing by 100.0
            // keeps the fraction for whole-number input.
            m_FilePlayPercent = e.percent / 100.0;
            OnFilePlayingPercent(this, new PlayFilePercentArgs(m_FilePlayPercent));
        }

        void NetViewPlay1_NotifyParameter(object sender, _INetViewPlayEvents_NotifyParameterEvent e)
        {
            // The parameter type and value are passed through unchanged in
            // FileDownloadingParatArgs.
            if (FileDownloadingPara != null) FileDownloadingPara(this, new FileDownloadingParatArgs(e.paramType, e.lParam));
        }

        void NetViewPlay1_NotifySelectRECT(object sender, _INetViewPlayEvents_NotifySelectRECTEvent e)
        {
            // The selected rectangle is copied field by field into the event args for
            // NotifySelectRECT.
            NotifySelectRECTArgs args = new NotifySelectRECTArgs();
            args.X = e.x;
            args.Y = e.y;
            args.Width = e.nWidth;
            args.Height = e.nHeight;
            if (NotifySelectRECT != null) NotifySelectRECT(this, args);
        }

        void NetViewPlay1_NotifySnapComplete(object sender, _INetViewPlayEvents_NotifySnapCompleteEvent e)
        {
            // A finished snapshot is only logged with its path; no event is raised here.
            LoggingService.Debug(Resource.CatchPicture + e.path);
        }

        void NetViewPlay1_LButtonDown(object sender, _INetViewPlayEvents_LButtonDownEvent e)
        {
            m_LeftButtonDown = true;
            // The event reports one click and no wheel delta, at the player's coordinates.
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, e.x, e.y, 0));
        }

        void NetViewPlay1_LButtonUp(object sender, _INetViewPlayEvents_LButtonUpEvent e)
        {
            m_LeftButtonDown = false;
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, e.x, e.y, 0);
            OnMouseUp(args);
            // Up and Click are both raised from the same release, in that order.
            OnMouseClick(args);
        }

        void NetViewPlay1_RButtonDown(object sender, _INetViewPlayEvents_RButtonDownEvent e)
        {
            // Focus moves to the player first, so key events after a right click go to this
            // window.
            NetViewPlay1.Focus();
            OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, e.x, e.y, 0));
        }

        void NetViewPlay1_RButtonUp(object sender, _INetViewPlayEvents_RButtonUpEvent e)
        {
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Right, 1, e.x, e.y, 0);
            OnMouseUp(args);
            OnMouseClick(args);
            // 右键弹出当前视图窗口的菜单
            if (ContextMenuStrip != null && !IsDisposed)
            {
                // Reached only while the window is not disposed, since a MouseUp or MouseClick
                // handler above may have disposed it; the menu appears at the click point relative
                // to the player.
                ContextMenuStrip.Show(NetViewPlay1, new Point(e.x, e.y));
            }
        }

        void NetViewPlay1_MouseMoveEvent(object sender, _INetViewPlayEvents_MouseMoveEvent e)
        {
            // The button comes from m_LeftButtonDown, so moves between a left down and up report
            // Left; the click count for moves is 0.
            OnMouseMove(new MouseEventArgs(m_LeftButtonDown ? MouseButtons.Left : MouseButtons.None, 0, e.x, e.y, 0));
        }

        void NetViewPlay1_LButtonDblClk(object sender, EventArgs e)
        {
            // Clears the drag flag, so later moves report no button, then raises the standard
            // DoubleClick.
            m_LeftButtonDown = false;
            OnDoubleClick(EventArgs.Empty);
        }

        void NetViewPlay1_KeyDownEvent(object sender, _INetViewPlayEvents_KeyDownEvent e)
        {
            // Modifiers held when the event arrives are added to the key code: C pressed with Ctrl
            // held gives Keys.C | Keys.Control.
            OnKeyDown(new KeyEventArgs((Keys)e.wParam | Control.ModifierKeys));
        }

        void NetViewPlay1_KeyUpEvent(object sender, _INetViewPlayEvents_KeyUpEvent e)
        {
            OnKeyUp(new KeyEventArgs((Keys)e.wParam | Control.ModifierKeys));
        }

        void NetViewPlay1_DragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        void NetViewPlay1_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        void m_FilePlayBack_PlayStateChanged(object sender, FilePlayStateChangedArgs e)
        {
            // Playback state changes are passed on first, then the bar is redrawn with the new
            // state.
            OnFilePlayStateChanged(e);
            UpdateStateBar();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化播放窗口
        /// </summary>
        public bool Initialize(string ServerIP, int ServerPort, string UserId)
        {
            // A second call keeps the first server and user and still returns true.
            if (m_Initialized)
            {
                LoggingService.Debug(Resource.Initialized);
                return true;
            }
            Raise(BeforeInitialize, EventArgs.Empty);
            m_ServerIP = ServerIP ?? "";
            m_ServerPort = ServerPort;
            m_UserId = UserId ?? "";
            // The server is set on the player first, then the user ID, the player's right-button
            // menu setting and its state bar flag.
            NetViewPlay1.InitVideoPlay(m_ServerIP, m_ServerPort);
            NetViewPlay1.SetUserID(m_UserId);
            NetViewPlay1.DisplayRightButtoonMenu(0);
            NetViewPlay1.StateBarDisplay(m_IsShowStateBar ? 1 : 0);
            m_Initialized = true;
            // The state manager survives UnInitialize, so a later Initialize keeps the same
            // instance.
            if (m_StateManager == null) m_StateManager = new StateManager(this);
            UpdateStateBar();
            Raise(AfterInitialize, EventArgs.Empty);
            // Returns true whenever it gets this far.
            return true;
        }

        /// <summary>
        /// 反初始化窗口
        /// </summary>
        public void UnInitialize()
        {
            // Does nothing if the window was never initialized, which lets Dispose call it
            // unconditionally.
            if (!m_Initialized) return;
            Raise(BeforeUnInitialize, EventArgs.Empty);
            // Patrol, any playback and the snapshot timer are stopped before the player exits; the
            // stored server values stay.
            if (m_Patrolor != null) StopPatrol();
            Stop();
            m_SavePictureTimer.Enabled = false;
            NetViewPlay1.ExitVideoPlay();
            m_Initialized = false;
            Raise(AfterUnInitialize, EventArgs.Empty);
        }

        public bool Initialized
        {
            get { return m_Initialized; }
        }

        /// <summary>
        /// 登录服务器的IP
        /// </summary>
        public string ServerIP
        {
            get { return m_ServerIP; }
        }

        /// <summary>
        /// 登录服务器的端口
        /// </summary>
        public int ServerPort
        {
            get { return m_ServerPort; }
        }
        #endregion

        #region 实时播放
        /// <summary>
        /// 播放摄像机的视频
        /// </summary>
        public virtual bool PlayVideo(CameraDevice CameraDevice)
        {
            // A null camera or an uninitialized window gets a warning and false, and current
            // playback is left untouched.
            if (CameraDevice == null)
            {
                LoggingService.Warn(Resource.ArgNull);
                return false;
            }
            if (!m_Initialized)
            {
                LoggingService.Warn(Resource.UnInitialized);
                return false;
            }
            // File playback is stopped first, then the current live camera, so the old camera's
            // events are detached before the new camera is attached.
            if (m_FilePlayBack.PlayState != FilePlayBackState.Stop)
            {
                m_FilePlayBack.Stop();
            }
            if (m_CameraDevice != null)
            {
                StopVideo();
            }
            Raise(BeforePlayVideo, EventArgs.Empty);
            Raise(BeforePlayAction, EventArgs.Empty);
            try
            {
                // The last camera is recorded before anything can fail, so a camera that fails to
                // start is the one PlayVideo() retries.
                m_CameraDevice = CameraDevice;
                m_LastCameraDevice = CameraDevice;
                AttachCamera(CameraDevice, true);
                // A route login ID replaces the user ID given to Initialize, and it stays in the
                // player until another SetUserID call.
                if (CameraDevice.IncludedRoute != null && !string.IsNullOrEmpty(CameraDevice.IncludedRoute.LoginID))
                {
                    NetViewPlay1.SetUserID(CameraDevice.IncludedRoute.LoginID);
                }
                ShowPlaying(CameraDevice);
                // RealTime mode gives priority 1 and any other mode 0; the VideoPlayModel setter
                // uses the same mapping.
                NetViewPlay1.SetPriorityOfVideo(m_PlayModel == PlayModel.RealTime ? 1 : 0);
                NetViewPlay1.PlayVideo(CameraDevice.ID, m_ServerIP, m_ServerPort);
                ((IUpdatePlayingState)CameraDevice).UpdatePlayingState(true);
                LoggingService.Info(Resource.PlayVideo + CameraDevice.ID);
            }
            catch (Exception ex)
            {
                // On failure the camera's events are detached, no camera is kept and the After
                // events are not raised, although the Before events have already gone out.
                LoggingService.Error(Resource.PlayVideoError, ex);
                AttachCamera(CameraDevice, false);
                m_CameraDevice = null;
                UpdateStateBar();
                return false;
            }
            UpdateStateBar();
            Raise(AfterPlayVideo, EventArgs.Empty);
            Raise(AfterPlayAction, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 重新播放上一次播放过的摄像机
        /// </summary>
        public virtual bool PlayVideo()
        {
            // A window that is already playing returns true without restarting; with no earlier
            // camera the result is false.
            if (m_CameraDevice != null) return true;
            return m_LastCameraDevice != null && PlayVideo(m_LastCameraDevice);
        }

        /// <summary>
        /// 停止实时视频
        /// </summary>
        public virtual bool StopVideo()
        {
            // With no live camera, the result is true only if file playback was running and Stop
            // succeeded; otherwise it is false.
            if (m_CameraDevice == null)
            {
                // 回放录像时停止回放
                return m_FilePlayBack.PlayState != FilePlayBackState.Stop && Stop();
            }
            // The Before events run before any teardown. Recording, sound and auto pan are then
            // ended while the player is still running.
            Raise(BeforeStopVideo, EventArgs.Empty);
            Raise(BeforeStopAction, EventArgs.Empty);
            CameraDevice camera = m_CameraDevice;
            try
            {
                if (m_IsRecording) StopRecordVideo();
                // Goes through the Sound setter, which stops the sound and raises SoundChanged.
                if (m_Sound) Sound = false;
                if (m_IsPanAutoRun) m_PTZ.EndPanAuto();
                NetViewPlay1.StopVideo();
                LoggingService.Info(Resource.StopPlayVideo + camera.ID);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                ((IUpdatePlayingState)camera).UpdatePlayingState(false);
                // The finally block detaches the camera and clears it, the auto-pan flag and the
                // rate even when a stop call threw, so the window is always left stopped.
                AttachCamera(camera, false);
                m_CameraDevice = null;
                m_IsPanAutoRun = false;
                m_DataRate = 0;
                UpdateStateBar();
            }
            // The After events are raised and true is returned whether or not the player calls
            // threw.
            Raise(AfterStopVideo, EventArgs.Empty);
            OnAfterStopAction(EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 停止播放: 回放中的文件或实时视频
        /// </summary>
        public virtual bool Stop()
        {
            // File playback comes first: recording is stopped and the helper's result is returned.
            // Otherwise live video is stopped.
            if (m_FilePlayBack.PlayState != FilePlayBackState.Stop)
            {
                if (m_IsRecording) StopRecordVideo();
                return m_FilePlayBack.Stop();
            }
            return StopVideo();
        }

        /// <summary>
        /// 把摄像机名称和码流来源(编码器地址:通道)交给播放控件显示
        /// </summary>
        private void ShowPlaying(CameraDevice camera)
        {
            if (camera == null) return;
            // The source stays empty when the camera has no encoder or reading the encoder throws;
            // such a failure is logged at debug level only.
            string source = "";
            try
            {
                EncoderDevice encoder = camera.EncoderDevice;
                if (encoder != null)
                {
                    // For example, IP "A", listen port 3000 and camera port 2 give "A:3000/2".
                    source = encoder.IP + ":" + encoder.ListenPort + "/" + camera.Port;
                }
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex);
            }
            // Sent even when the source is empty, so an encoder-less camera clears the player's
            // source text.
            NetViewPlay1.SetParameter(1, camera.Name);
            NetViewPlay1.SetParameter(2, source);
        }

        private void AttachCamera(CameraDevice camera, bool attach)
        {
            // Null is ignored. Detaching builds new delegates, which still remove the earlier ones
            // because delegates compare equal by target and method.
            if (camera == null) return;
            if (attach)
            {
                camera.CapturedChanged += new EventHandler<EventArgs>(camera_CapturedChanged);
                camera.LockedChanged += new EventHandler<EventArgs>(camera_LockedChanged);
                camera.RequestFailed += new EventHandler<EntityEventArgs<Role>>(camera_RequestFailed);
                camera.LockFailed += new EventHandler<EntityEventArgs<Role>>(camera_LockFailed);
                camera.Kicked += new EventHandler<KickedEventArgs>(camera_Kicked);
            }
            else
            {
                camera.CapturedChanged -= new EventHandler<EventArgs>(camera_CapturedChanged);
                camera.LockedChanged -= new EventHandler<EventArgs>(camera_LockedChanged);
                camera.RequestFailed -= new EventHandler<EntityEventArgs<Role>>(camera_RequestFailed);
                camera.LockFailed -= new EventHandler<EntityEventArgs<Role>>(camera_LockFailed);
                camera.Kicked -= new EventHandler<KickedEventArgs>(camera_Kicked);
            }
        }

        void camera_CapturedChanged(object sender, EventArgs e)
        {
            // Camera notifications are re-raised with this window as sender, so listeners need not
            // track which camera is live.
            if (CapturedChanged != null) CapturedChanged(this, e);
        }

        void camera_LockedChanged(object sender, EventArgs e)
        {
            if (LockedChanged != null) LockedChanged(this, e);
        }

        void camera_RequestFailed(object sender, EntityEventArgs<Role> e)
        {
            if (RequestFailed != null) RequestFailed(this, e);
        }

        void camera_LockFailed(object sender, EntityEventArgs<Role> e)
        {
            if (LockFailed != null) LockFailed(this, e);
        }

        void camera_Kicked(object sender, KickedEventArgs e)
        {
            if (Kicked != null) Kicked(this, e);
        }

        /// <summary>
        /// 实时播放的摄像机; 回放录像时为录像的摄像机
        /// </summary>
        public CameraDevice CameraDevice
        {
            // Falls back to the camera of the file being played; the control-contention members
            // use only the live camera.
            get { return CurrentCamera; }
        }

        public CameraDevice LastCameraDevice
        {
            get { return m_LastCameraDevice; }
        }

        public PlayModel VideoPlayModel
        {
            get { return m_PlayModel; }
            set
            {
                // The player is updated only when the mode really changes; the new mode also
                // applies to later PlayVideo calls.
                if (m_PlayModel != value)
                {
                    m_PlayModel = value;
                    NetViewPlay1.SetPriorityOfVideo(m_PlayModel == PlayModel.RealTime ? 1 : 0);
                    LoggingService.Debug(Resource.ChangePlayMode + m_PlayModel);
                }
            }
        }

        public ViewPlayStates CurrentPlayState
        {
            // RealPlay is reported until the first Initialize creates the state manager.
            get { return m_StateManager == null ? ViewPlayStates.RealPlay : m_StateManager.State; }
        }

        /// <summary>
        /// 播放控件报告的播放状态
        /// </summary>
        public PlayState PlatState
        {
            get { return m_PlatState; }
        }

        public PlatStates PlatStateIsNormal
        {
            get { return m_PlatStateIsNormal; }
            set
            {
                m_PlatStateIsNormal = value;
                // Every set refreshes the bar, whose status dot colour follows this value.
                UpdateStateBar();
            }
        }

        public bool IsPlaying
        {
            // True for a live camera, or for file playback in any state other than Stop.
            get { return m_CameraDevice != null || m_FilePlayBack.PlayState != FilePlayBackState.Stop; }
        }

        public double DataRate
        {
            get { return m_DataRate; }
        }

        public double LoseDataRate
        {
            get { return m_LoseDataRate; }
        }

        /// <summary>
        /// 把画面分给解码器的几个通道
        /// </summary>
        public void SetScreenSplit(string Channels, int Screen)
        {
            // Passed straight to the player.
            NetViewPlay1.SetScreenSplit(Channels, Screen);
        }
        #endregion

        #region 声音
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public virtual bool Sound
        {
            get { return m_Sound; }
            set
            {
                // Turning sound on without a live camera is ignored and raises nothing. Turning it
                // off with no camera only clears the flag and raises SoundChanged.
                if (m_Sound == value) return;
                if (value && m_CameraDevice == null) return;
                m_Sound = value;
                if (m_CameraDevice != null)
                {
                    if (m_Sound)
                    {
                        NetViewPlay1.PlaySound(m_CameraDevice.ID);
                        LoggingService.Debug(Resource.PlaySound + m_CameraDevice.ID);
                    }
                    else
                    {
                        NetViewPlay1.StopSound(m_CameraDevice.ID);
                        LoggingService.Debug(Resource.StopSound + m_CameraDevice.ID);
                    }
                }
                // Raised for every real change; it also refreshes the sound mark on the bar.
                OnSoundChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 抓图与录像
        public bool EnableSavePicture
        {
            get { return m_EnableSavePicture; }
            set { m_EnableSavePicture = value; }
        }

        public bool EnableSaveVideo
        {
            get { return m_EnableSaveVideo; }
            set { m_EnableSaveVideo = value; }
        }

        public bool IsRecording
        {
            get { return m_IsRecording; }
        }

        /// <summary>
        /// 定时抓图的定时器
        /// </summary>
        public System.Windows.Forms.Timer SavePictureTimer
        {
            // The window exposes the timer and disables it in UnInitialize.
            get { return m_SavePictureTimer; }
        }

        private static void EnsureDirectory(string FullName)
        {
            // Creates the parent folder when it is missing; a bare file name has no folder part
            // and is left alone.
            string path = Path.GetDirectoryName(FullName);
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 保存图片到文件
        /// </summary>
        public virtual bool SavePicture(string PictureFullName)
        {
            // Needs something playing, snapshots enabled and a non-empty name. True means the
            // request went to the player; the file itself is not checked.
            if (!IsPlaying || !m_EnableSavePicture || string.IsNullOrEmpty(PictureFullName)) return false;
            EnsureDirectory(PictureFullName);
            NetViewPlay1.GetPicture(PictureFullName);
            LoggingService.Debug(Resource.CatchPicture + PictureFullName);
            // The event carries the current camera, which during file playback is the file's
            // camera.
            OnPictureSaved(this, new PictureSavedEventArgs(PictureFullName, CurrentCamera));
            return true;
        }

        /// <summary>
        /// 开始录像
        /// </summary>
        public virtual bool StartRecordVideo(string VideoFullName)
        {
            // Returns false when nothing plays, a recording is already running, recording is
            // disabled or the name is empty.
            if (!IsPlaying || m_IsRecording || !m_EnableSaveVideo || string.IsNullOrEmpty(VideoFullName)) return false;
            EnsureDirectory(VideoFullName);
            // Segmented recording is read from configuration at every start and pushed to the
            // player before recording begins; its time and size are set only when it is on.
            EnableRecodeCover = VideoConfigService.RecordDivision;
            if (EnableRecodeCover)
            {
                SetRecodeCoverParam(VideoConfigService.DivisionRecordTime, VideoConfigService.DivisionRecordSpace);
            }
            NetViewPlay1.SaveVideoFile(1, VideoFullName);
            // The flag and the file name are stored after the player call; the event with camera
            // and file follows.
            m_IsRecording = true;
            m_RecordingFile = VideoFullName;
            LoggingService.Debug(Resource.RecordVideo + VideoFullName);
            OnBeforeRecording(this, new RecordEventArgs(CurrentCamera, VideoFullName));
            return true;
        }

        /// <summary>
        /// 停止录像
        /// </summary>
        public virtual bool StopRecordVideo()
        {
            if (!m_IsRecording) return false;
            // The same file name as at the start is passed; the result is true only if that file
            // now exists on disk.
            NetViewPlay1.SaveVideoFile(2, m_RecordingFile);
            m_IsRecording = false;
            LoggingService.Debug(Resource.StopRecordVideo + m_RecordingFile);
            OnAfterRecording(this, new RecordEventArgs(CurrentCamera, m_RecordingFile));
            return File.Exists(m_RecordingFile);
        }

        public bool IsRecord2
        {
            get { return m_IsRecording; }
            set
            {
                // Turning recording on needs a live camera and uses the configured file name for
                // it, so file playback alone cannot start recording here; turning it off stops any
                // running recording.
                if (value && !m_IsRecording && m_CameraDevice != null)
                {
                    StartRecordVideo(VideoConfigService.GetRecordFullName(m_CameraDevice, false));
                }
                else if (!value && m_IsRecording)
                {
                    StopRecordVideo();
                }
            }
        }

        public bool EnableRecodeCover
        {
            get { return m_EnableRecodeCover; }
            set
            {
                m_EnableRecodeCover = value;
                // Every set is pushed to the player, even when the value is unchanged.
                NetViewPlay1.EnableRecodeCover(value ? 1 : 0);
            }
        }

        /// <summary>
        /// 设置分段录像的时间(分钟)和大小(MB)
        /// </summary>
        public void SetRecodeCoverParam(int RecoderSpan, int SpaceCheckThreshold)
        {
            // The time span is in minutes and the threshold in MB, passed straight to the player.
            NetViewPlay1.SetRecodeCoverParam(RecoderSpan, SpaceCheckThreshold);
        }

        /// <summary>
        /// 实时视频的摄像机, 或者回放文件的摄像机
        /// </summary>
        private CameraDevice CurrentCamera
        {
            get
            {
                // The live camera first, then the camera of the open video file, otherwise null.
                if (m_CameraDevice != null) return m_CameraDevice;
                return m_FilePlayBack.VideoFile != null ? m_FilePlayBack.VideoFile.Camera : null;
            }
        }
        #endregion

        #region 画中画(短时回放)
        public bool ShowPicInPic
        {
            get { return m_ShowPicInPic; }
            set
            {
                m_ShowPicInPic = value;
                // Only switches the picture-in-picture display; enabling it and setting its
                // seconds go through SetPicInPIc.
                NetViewPlay1.ShowPicInPic(value ? 1 : 0);
            }
        }

        public void EnablePicInPic(bool Enable)
        {
            // Uses the configured number of seconds.
            SetPicInPIc(Enable, VideoConfigService.PicInPicSeconds);
        }

        public void SetPicInPIc(bool Enable, int Seconds)
        {
            NetViewPlay1.EnablePicInPIc(Enable ? 1 : 0, Seconds);
            // The display flag follows Enable, without a separate ShowPicInPic call to the player.
            m_ShowPicInPic = Enable;
        }
        #endregion

        #region 鼠标功能与局部放大
        public MouseFunction MouseFunctionState
        {
            get { return m_MouseFunctions.State; }
            set
            {
                MouseFunctionStateChangingEventArgs e = new MouseFunctionStateChangingEventArgs(value);
                // Listeners may veto the change through CanChangeState; a vetoed change keeps the
                // old mode and reports nothing.
                if (MouseFunctionStateChanging != null) MouseFunctionStateChanging(this, e);
                if (e.CanChangeState)
                {
                    m_MouseFunctions.State = value;
                    if (value == MouseFunction.Control) LoggingService.Debug(Resource.MouseControl);
                }
            }
        }

        public bool EnableControlFromScreen
        {
            get { return m_EnableControlFromScreen; }
            set
            {
                m_EnableControlFromScreen = value;
                // Pushed to the player on every set.
                NetViewPlay1.EnableCTRLfromScreen(value ? 1 : 0);
            }
        }

        public VideoMagnify PartMagnifyState
        {
            get { return m_PartMagnifyState; }
            set
            {
                // Only real changes reach the player and raise MagnifyChanged, so a second
                // ReStoreVideo call does nothing.
                if (m_PartMagnifyState == value) return;
                m_PartMagnifyState = value;
                // Start sends 1; every other state sends 0.
                NetViewPlay1.MagnifyDisplay(value == VideoMagnify.Start ? 1 : 0);
                if (value == VideoMagnify.Reback && MouseFunctionState == MouseFunction.Magnify)
                {
                    // 恢复原图后仍可继续框选放大
                    NetViewPlay1.MagnifyDisplay(1);
                }
                // Listeners hear the new state after the player calls.
                if (MagnifyChanged != null) MagnifyChanged(this, new MagnifyEventArgs(value));
            }
        }

        public void ReStoreVideo()
        {
            // The same as setting Reback through PartMagnifyState.
            PartMagnifyState = VideoMagnify.Reback;
        }
        #endregion

        #region 外观
        public bool Selected
        {
            get { return m_Selected; }
            set
            {
                m_Selected = value;
                // Requests a repaint so the window can redraw for the new selection.
                Invalidate();
            }
        }

        public int VideoNo
        {
            get { return m_VideoNo; }
            set { m_VideoNo = value; }
        }

        public bool IsShowStateBar
        {
            get { return m_IsShowStateBar; }
            set
            {
                // Applies to both this window's bar and the player's built-in state bar.
                m_IsShowStateBar = value;
                if (m_StateBar != null) m_StateBar.Visible = value;
                NetViewPlay1.StateBarDisplay(value ? 1 : 0);
            }
        }

        /// <summary>
        /// 获取或设置播放窗口状态栏
        /// </summary>
        public Control StateBar
        {
            get { return m_StateBar; }
            set
            {
                if (m_StateBar == value) return;
                // The old bar is removed but not disposed, so a replaced bar can be reused.
                if (m_StateBar != null) Controls.Remove(m_StateBar);
                m_StateBar = value;
                if (m_StateBar != null)
                {
                    m_StateBar.Dock = DockStyle.Bottom;
                    m_StateBar.Visible = m_IsShowStateBar;
                    Controls.Add(m_StateBar);
                    // Moving the bar to the end of the collection makes WinForms dock it before
                    // the Fill player, so the bar keeps its bottom strip and the video takes the
                    // rest.
                    Controls.SetChildIndex(m_StateBar, Controls.Count - 1);
                }
            }
        }

        public bool IsAutoContextMenu
        {
            get { return m_IsAutoContextMenu; }
            set { m_IsAutoContextMenu = value; }
        }

        public Color PlayingSelectedFrameColor
        {
            get { return m_PlayingSelectedFrameColor; }
            set { m_PlayingSelectedFrameColor = value; }
        }

        public Color StoppedSelectedFrameColor
        {
            get { return m_StoppedSelectedFrameColor; }
            set { m_StoppedSelectedFrameColor = value; }
        }

        public Color DefaultFrameColor
        {
            get { return m_DefaultFrameColor; }
            set { m_DefaultFrameColor = value; }
        }

        public Color DeactivateSelectedFrameColor
        {
            get { return m_DeactivateSelectedFrameColor; }
            set { m_DeactivateSelectedFrameColor = value; }
        }

        private void UpdateStateBar()
        {
            // A disposed window skips the update.
            if (IsDisposed) return;
            string name = "";
            CameraDevice camera = CurrentCamera;
            if (camera != null) name = camera.Name;
            string state;
            int code;
            // The state ID is parsed as a number and looked up in Resource.BarState; a non-numeric
            // ID or a code missing from the table falls back to the state's Name.
            if (!int.TryParse(m_PlatState.ID, out code) || !Resource.BarState.TryGetValue(code, out state))
            {
                state = m_PlatState.Name;
            }
            // With nothing playing, any leftover non-Stop player state is shown as the Stop text.
            if (!IsPlaying && m_PlatState != PlayState.Stop) state = Resource.BarState[(int)PlayStateType.Stop];
            // During patrol the text becomes the patrol label, then the description, then the
            // state.
            if (m_Patrolor != null) state = Resource.Patroling + " " + m_PatrolDescription + " " + state;
            // The rate appears only while playing and above zero: 512 shows as 512 followed by
            // Resource.DataRateMeasurement, and 0 leaves the field blank.
            m_DefaultStateBar.ShowState(name, state, m_DataRate > 0 && IsPlaying ? m_DataRate + Resource.DataRateMeasurement : "",
                m_PlatStateIsNormal, m_IsRecording, m_Sound);
        }
        #endregion

        #region 巡回
        public object Patrolor
        {
            get { return m_Patrolor; }
        }

        public object LastPatrolor
        {
            get { return m_LastPatrolor; }
        }

        public bool IsPatroling
        {
            get { return m_Patrolor != null; }
        }

        public bool IsPatrol2
        {
            get { return IsPatroling; }
            set
            {
                // Only false does anything; setting true does not start a patrol.
                if (!value && IsPatroling) StopPatrol();
            }
        }

        public bool PlayPatrol(object Patrolor, CameraDevice Camera, PreSetPosition PrePosition)
        {
            // The patrol object's ToString becomes the description, or an empty string for null.
            return PlayPatrol(Patrolor, Camera, PrePosition, Patrolor == null ? "" : Patrolor.ToString());
        }

        public bool PlayPatrol(object Patrolor, CameraDevice Camera, PreSetPosition PrePosition, string Description)
        {
            // A null patrol or a null camera returns false without touching any state.
            if (Patrolor == null || Camera == null) return false;
            m_Patrolor = Patrolor;
            m_PatrolDescription = Description ?? "";
            if (m_StateManager != null) m_StateManager.State = ViewPlayStates.PatrolPlay;
            // A camera that is already the live one is not restarted; otherwise PlayVideo decides
            // the result.
            bool result = m_CameraDevice == Camera || PlayVideo(Camera);
            // The preset move runs only once the camera is playing.
            if (result && PrePosition != null)
            {
                GoToPresetPosition(PrePosition);
            }
            UpdateStateBar();
            return result;
        }

        public bool StopPatrol()
        {
            if (m_Patrolor == null) return false;
            // The stopped patrol is kept as LastPatrolor, and the state returns to RealPlay.
            m_LastPatrolor = m_Patrolor;
            m_Patrolor = null;
            m_PatrolDescription = "";
            if (m_StateManager != null) m_StateManager.State = ViewPlayStates.RealPlay;
            UpdateStateBar();
            return true;
        }
        #endregion

        #region 云台控制
        /// <summary>
        /// 是否可以控制当前摄像机
        /// </summary>
        public bool IsControl
        {
            // False without a live camera, including during file playback.
            get { return m_CameraDevice != null && m_CameraDevice.IsControl; }
        }

        /// <summary>
        /// 云台控制命令
        /// </summary>
        public void ControlCamera(int Command, int Operate)
        {
            // Ignored without a live camera. An Operate of 0 is logged as begin and any other
            // value as end.
            if (m_CameraDevice == null) return;
            NetViewPlay1.ControlCamera(m_CameraDevice.ID, m_ServerIP, m_ServerPort, Command, Operate);
            LoggingService.Debug(Resource.Device + m_CameraDevice.ID + " " + (ControlCameraCommand)Command + " " + (Operate == 0 ? Resource.Begin : Resource.End));
        }

        /// <summary>
        /// 带速度的云台控制命令
        /// </summary>
        public void ControlCamera(int Command, int Operate, int SpeedPercent)
        {
            if (m_CameraDevice == null) return;
            // The speed version goes through ControlEncoderCamera with the last two arguments set
            // to zero.
            NetViewPlay1.ControlEncoderCamera(m_CameraDevice.ID, m_ServerIP, m_ServerPort, Command, Operate, SpeedPercent, 0, 0);
            LoggingService.Debug(Resource.Device + m_CameraDevice.ID + " " + (ControlCameraCommand)Command + " " + (Operate == 0 ? Resource.Begin : Resource.End));
        }

        /// <summary>
        /// 预置位命令
        /// </summary>
        public void PreSetOperate(int Command, int PreSetNo)
        {
            if (m_CameraDevice == null) return;
            // The preset number travels in the operate position, and the speed is zero.
            NetViewPlay1.ControlEncoderCamera(m_CameraDevice.ID, m_ServerIP, m_ServerPort, Command, PreSetNo, 0, 0, 0);
            LoggingService.Debug(Resource.Device + m_CameraDevice.ID + " " + (ControlCameraCommand)Command + " " + PreSetNo);
        }

        private bool HasSpeed
        {
            // Example: 50 and 100 use the speed overloads, while 0 or 150 fall back to the
            // speedless ones.
            get { return m_ControlSpeed > 0 && m_ControlSpeed <= 100; }
        }

        public int ControlSpeed
        {
            get { return m_ControlSpeed; }
            // Not range-checked; HasSpeed decides whether the value is used.
            set { m_ControlSpeed = value; }
        }

        /// <summary>
        /// Each direction pair uses the same speed rule, so a move begun with a speed is also ended
        /// with it unless ControlSpeed changes in between.
        /// </summary>
        public void BeginUp() { if (HasSpeed) m_PTZ.BeginUp(m_ControlSpeed); else m_PTZ.BeginUp(); }
        public void EndUp() { if (HasSpeed) m_PTZ.EndUp(m_ControlSpeed); else m_PTZ.EndUp(); }
        public void BeginDown() { if (HasSpeed) m_PTZ.BeginDown(m_ControlSpeed); else m_PTZ.BeginDown(); }
        public void EndDown() { if (HasSpeed) m_PTZ.EndDown(m_ControlSpeed); else m_PTZ.EndDown(); }
        public void BeginLeft() { if (HasSpeed) m_PTZ.BeginLeft(m_ControlSpeed); else m_PTZ.BeginLeft(); }
        public void EndLeft() { if (HasSpeed) m_PTZ.EndLeft(m_ControlSpeed); else m_PTZ.EndLeft(); }
        public void BeginRight() { if (HasSpeed) m_PTZ.BeginRight(m_ControlSpeed); else m_PTZ.BeginRight(); }
        public void EndRight() { if (HasSpeed) m_PTZ.EndRight(m_ControlSpeed); else m_PTZ.EndRight(); }
        public void BeginPanAuto() { if (HasSpeed) m_PTZ.BeginPanAuto(m_ControlSpeed); else m_PTZ.BeginPanAuto(); }
        public void EndPanAuto() { if (HasSpeed) m_PTZ.EndPanAuto(m_ControlSpeed); else m_PTZ.EndPanAuto(); }
        /// <summary>
        /// Zoom, iris and focus always use the speedless calls, whatever ControlSpeed holds.
        /// </summary>
        public void BeginZoomOut() { m_PTZ.BeginZoomOut(); }
        public void EndZoomOut() { m_PTZ.EndZoomOut(); }
        public void BeginZoomIn() { m_PTZ.BeginZoomIn(); }
        public void EndZoomIn() { m_PTZ.EndZoomIn(); }
        public void BeginIRISEnlarge() { m_PTZ.BeginIRISEnlarge(); }
        public void EndIRISEnlarge() { m_PTZ.EndIRISEnlarge(); }
        public void BeginIRISShring() { m_PTZ.BeginIRISShring(); }
        public void EndIRISShring() { m_PTZ.EndIRISShring(); }
        public void BeginFocusOut() { m_PTZ.BeginFocusOut(); }
        public void EndFocusOut() { m_PTZ.EndFocusOut(); }
        public void BeginFocusIn() { m_PTZ.BeginFocusIn(); }
        public void EndFocusIn() { m_PTZ.EndFocusIn(); }

        public bool IsPanAutoRun
        {
            get { return m_IsPanAutoRun; }
        }

        public Power LightPower
        {
            get { return m_LightPower; }
            set
            {
                // The stored state changes only when the pan-tilt call returns true; the log line
                // is written either way.
                if (value == Power.On ? m_PTZ.LightPowerOn() : m_PTZ.LightPowerOff()) m_LightPower = value;
                LoggingService.Debug(value == Power.On ? Resource.LightPowerOn : Resource.LightPowerOff);
            }
        }

        public Power FanPower
        {
            get { return m_FanPower; }
            set
            {
                if (value == Power.On ? m_PTZ.FanPowerOn() : m_PTZ.FanPowerOff()) m_FanPower = value;
                LoggingService.Debug(value == Power.On ? Resource.FanPowerOn : Resource.FanPowerOff);
            }
        }

        public Power WiperPower
        {
            get { return m_WiperPower; }
            set
            {
                if (value == Power.On ? m_PTZ.WiperPowerOn() : m_PTZ.WiperPowerOff()) m_WiperPower = value;
                LoggingService.Debug(value == Power.On ? Resource.WiperPowerOn : Resource.WiperPowerOff);
            }
        }

        public Power HeaterPower
        {
            get { return m_HeaterPower; }
            set
            {
                if (value == Power.On ? m_PTZ.HeaterPowerOn() : m_PTZ.HeaterPowerOff()) m_HeaterPower = value;
                LoggingService.Debug(value == Power.On ? Resource.HeadterPowerOn : Resource.HeaterPowerOff);
            }
        }

        public Power AUXPower
        {
            get { return m_AUXPower; }
            set
            {
                if (value == Power.On ? m_PTZ.AuxPowerOn() : m_PTZ.AuxPowerOff()) m_AUXPower = value;
                LoggingService.Debug(value == Power.On ? Resource.AUXPowerOn : Resource.AUXPowerOff);
            }
        }

        private static int PresetNo(PreSetPosition PreSetPosition)
        {
            int no;
            // A null preset or a non-numeric ID gives 0; an ID of "12" gives 12.
            return PreSetPosition != null && int.TryParse(PreSetPosition.ID, out no) ? no : 0;
        }

        public bool AddPresetPosition(PreSetPosition PreSetPosition)
        {
            LoggingService.Debug(Resource.AddPrePosition + PresetNo(PreSetPosition));
            // The number is derived twice, once for the log and once for the call.
            return m_PTZ.AddPresetPosition(PresetNo(PreSetPosition));
        }

        public bool RemovePresetPosition(PreSetPosition PreSetPosition)
        {
            LoggingService.Debug(Resource.RemovePrePosition + PresetNo(PreSetPosition));
            return m_PTZ.RemovePresetPosition(PresetNo(PreSetPosition));
        }

        public bool GoToPresetPosition(PreSetPosition PreSetPosition)
        {
            LoggingService.Debug(Resource.GoToPrePosition + PresetNo(PreSetPosition));
            return m_PTZ.GoToPresetPosition(PresetNo(PreSetPosition));
        }
        #endregion

        #region 控制竞争
        public bool Captured
        {
            // Without a live camera, every contention member answers false, even during file
            // playback.
            get { return m_CameraDevice != null && m_CameraDevice.Captured; }
        }

        public bool Locked
        {
            get { return m_CameraDevice != null && m_CameraDevice.Locked; }
        }

        public bool Request()
        {
            return m_CameraDevice != null && m_CameraDevice.Request();
        }

        public bool Release()
        {
            return m_CameraDevice != null && m_CameraDevice.Release();
        }

        public bool Lock()
        {
            return m_CameraDevice != null && m_CameraDevice.Lock();
        }

        public bool UnLock()
        {
            return m_CameraDevice != null && m_CameraDevice.UnLock();
        }
        #endregion

        #region 录像文件回放与下载
        public FilePlayBackState FilePlayState
        {
            get { return m_FilePlayBack.PlayState; }
        }

        public double FilePlayPercent
        {
            get { return m_FilePlayPercent; }
        }

        /// <summary>
        /// 文件播放的倍速, 1/16 到 16
        /// </summary>
        public double FilePlaySpeed
        {
            get { return m_FilePlaySpeed; }
            set { m_FilePlaySpeed = value; }
        }

        public PlayFileSpeed Speed
        {
            get { return m_FilePlayBack.PlaySpeed; }
            set
            {
                m_FilePlayBack.PlaySpeed = value;
                // Faster doubles the speed up to 16, and Slower halves it down to 1/16; any other
                // value resets it to 1. Starting from 1, repeated Faster gives 2, 4, 8, 16, 16.
                if (value == PlayFileSpeed.Faster) m_FilePlaySpeed = Math.Min(16.0, m_FilePlaySpeed * 2);
                else if (value == PlayFileSpeed.Slower) m_FilePlaySpeed = Math.Max(0.0625, m_FilePlaySpeed / 2);
                else m_FilePlaySpeed = 1.0;
            }
        }

        public AbstractVideoFile VideoFile
        {
            get { return m_FilePlayBack.VideoFile; }
        }

        private void BeforeFile()
        {
            // Every file operation starts here: live video is stopped, speed is reset to 1 and
            // progress to 0. Recording is not touched.
            if (m_CameraDevice != null) StopVideo();
            m_FilePlaySpeed = 1.0;
            m_FilePlayPercent = 0;
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool OpenVideoFile(CameraDevice Camera, string srcFileName, string FileCreateTime, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName)
        {
            // Like the current overloads, it first stops live video, then hands the raw file
            // details to the helper.
            BeforeFile();
            return m_FilePlayBack.OpenFile(Camera, srcFileName, FileCreateTime, srcFileSize, srcFilePosition, desFullFileName);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool OpenVideoFile(CameraDevice Camera, string srcFileName, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName)
        {
            BeforeFile();
            return m_FilePlayBack.OpenFile(Camera, srcFileName, srcFileSize, srcFilePosition, desFullFileName);
        }

        public bool OpenVideoFile(VideoFile VideoFile)
        {
            BeforeFile();
            return m_FilePlayBack.OpenFile(VideoFile);
        }

        public bool Play()
        {
            // Play, Pause and MoveTo go straight to the helper without BeforeFile, so they act on
            // the file that is already open.
            return m_FilePlayBack.Play();
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool PlayWithTime(CameraDevice Camera, string SrcFileCreateTime, string BeginTime, string EndTime, FileStorePostion srcPosition)
        {
            BeforeFile();
            return m_FilePlayBack.PlayWithTime(Camera, SrcFileCreateTime, BeginTime, EndTime, srcPosition);
        }

        public bool PlayWithTime(VideoFileTimeslice VideoFileInformation)
        {
            BeforeFile();
            return m_FilePlayBack.PlayWithTime(VideoFileInformation);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool PlayWithTime(CameraDevice Camera, string BeginTime, string EndTime, FileStorePostion srcPosition)
        {
            BeforeFile();
            return m_FilePlayBack.PlayWithTime(Camera, BeginTime, EndTime, srcPosition);
        }

        public bool Pause()
        {
            return m_FilePlayBack.Pause();
        }

        public bool MoveTo(int OffSet)
        {
            return m_FilePlayBack.MoveTo(OffSet);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoadWithTime(CameraDevice Camera, string SrcFileCreateTime, string BeginTime, string EndTime, FileStorePostion srcPosition, string desFileName)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoadWithTime(Camera, SrcFileCreateTime, BeginTime, EndTime, srcPosition, desFileName);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoadWithTime(CameraDevice Camera, string BeginTime, string EndTime, FileStorePostion srcPosition, string desFileName)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoadWithTime(Camera, BeginTime, EndTime, srcPosition, desFileName);
        }

        public bool DownLoadWithTime(VideoFileTimeslice FileInformation)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoadWithTime(FileInformation);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoad(CameraDevice Camera, string srcFileName, string SrcFileCreateTime, Int32 srcFileSize, FileStorePostion srcFilePosition, string desFullFileName)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoad(Camera, SrcFileCreateTime, srcFileName, srcFileSize, srcFilePosition, desFullFileName);
        }

        public bool DownLoad(VideoFile VideoFile)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoad(VideoFile);
        }

        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoad(CameraDevice Camera, string srcFileName, Int32 srcFileSize, FileStorePostion srcPosition, string desFullFileName)
        {
            BeforeFile();
            return m_FilePlayBack.DownLoad(Camera, srcFileName, srcFileSize, srcPosition, desFullFileName);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Errors while shutting the player down are logged, so the timer and the base
                    // control are still disposed.
                    UnInitialize();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
                m_SavePictureTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// 播放窗口下方的状态栏: 平台状态图标、摄像机名称、播放状态、码率、录像和声音标记
    /// </summary>
    internal class ViewPlayStateBar : Control
    {
        /// <summary>
        /// Values from the last ShowState call, kept for painting.
        /// </summary>
        private string m_Name = "";
        private string m_State = "";
        private string m_Rate = "";
        private PlatStates m_PlatState = PlatStates.Normal;
        private bool m_Recording;
        private bool m_Sound;

        public ViewPlayStateBar()
        {
            // Double-buffered custom painting; ResizeRedraw repaints the whole bar on resize so
            // the right-aligned text follows the edge.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Height = 18;
            BackColor = Color.FromArgb(32, 32, 32);
            ForeColor = Color.White;
        }

        public void ShowState(string Name, string State, string Rate, PlatStates PlatState, bool Recording, bool Sound)
        {
            m_Name = Name ?? "";
            m_State = State ?? "";
            m_Rate = Rate ?? "";
            m_PlatState = PlatState;
            m_Recording = Recording;
            m_Sound = Sound;
            // Only stores the values and requests a repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // AbNormal is red, Dynamic is lime and any other state is gray.
            Color dot = m_PlatState == PlatStates.AbNormal ? Color.Red : m_PlatState == PlatStates.Dynamic ? Color.Lime : Color.Gray;
            // The 10-pixel dot is centred vertically: a height of 18 gives a top of 4.
            using (Brush b = new SolidBrush(dot)) g.FillEllipse(b, 3, (Height - 10) / 2, 10, 10);
            // The recording word is the RecordVideo resource with trailing colons removed,
            // followed by a note sign when sound is on and then the rate.
            string right = (m_Recording ? Resource.RecordVideo.TrimEnd(':') + " " : "") + (m_Sound ? "♪ " : "") + m_Rate;
            SizeF rightSize = g.MeasureString(right, Font);
            using (Brush b = new SolidBrush(ForeColor))
            {
                // The left text gets the width the right text leaves: width 352 with right text 80
                // wide gives 252, never below 0. Longer text ends in an ellipsis.
                RectangleF left = new RectangleF(16, 2, Math.Max(0, Width - 20 - rightSize.Width), Height - 2);
                g.DrawString(m_Name + "  " + m_State, Font, b, left, new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter });
                // The right text sits against the right edge and is drawn in red while recording.
                g.DrawString(right, Font, m_Recording ? Brushes.Red : b, Width - rightSize.Width - 2, 2);
            }
        }
    }
}
