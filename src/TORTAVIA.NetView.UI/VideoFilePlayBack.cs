/*
 * Drives recorded-video playback and download on the AxNetViewPlay control taken from an owning
 * ViewPlay, and tracks the current file and a playback state that the code sets by hand. Each
 * open, play-by-time and download method first sets the player's user ID from the camera's route
 * when there is one. It then stores the file description, issues the player command and moves
 * PlayState to Playing or DownLoad. Changing PlayState raises PlayStateChanged. The playback
 * methods also call back into the owner (OnFilePlayBack, OnStopFilePlayBack, OnPauseFilePlayBack,
 * OnMoveToOffSet) so the UI can follow. Most player failures are rethrown as a plain
 * System.Exception carrying the original's ToString text, while Stop instead reports the error and
 * returns false.
 */
using System;
using AxNETVIEWPLAYERADVLib;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 用户定义视频文件播放,包括下载,按时间下载等功能
    /// </summary>
    class VideoFilePlayBack
    {
        /// <summary>
        /// The constructor dereferences the owner, so a null owner throws there. The player
        /// reference is read from the owner once and never refreshed.
        /// </summary>
        private ViewPlay m_owner=null;
        private AxNetViewPlay player;
        #region 私用数据成员
        /// <summary>
        /// Starts at PlayFileSpeed.Normal and reaches the player only through the PlaySpeed setter.
        /// </summary>
        private PlayFileSpeed m_speed;
        //人工设置的文件播放状态
        internal FilePlayBackState m_PlayState = FilePlayBackState.Stop;
        //视频文件类型
        private AbstractVideoFile m_VideoFile;
        #endregion

        #region 事件相关
        /// <summary>
        /// 当回放状态改变时发生
        /// </summary>
        public event EventHandler<FilePlayStateChangedArgs> PlayStateChanged;
        #endregion

        #region 构造方法
        /// <summary>
        /// 创建<see cref="VideoFilePlayBack"/>的新实例
        /// </summary>        
        /// <param name="Owner">视频播放的拥有者</param>
        public VideoFilePlayBack(ViewPlay Owner)
        {
            // The owner is stored first because player is read from it and CanOperate later checks
            // both.
            m_owner = Owner;
            player = m_owner.NetViewPlay1;
            m_speed = PlayFileSpeed.Normal;
        }
        #endregion
        #region 受保护方法        
        /// <summary>
        /// 触发<see cref="PlayState"/>改变事件。
        /// </summary>
        /// <param name="e">触发事件的泛型对象<see cref="FilePlayStateChangedArgs"/>。</param>
        protected virtual void OnPlayStateChanged(FilePlayStateChangedArgs e)
        {
            // Copying the delegate to a local means that a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<FilePlayStateChangedArgs> handler = PlayStateChanged;
            if ((handler != null))
                handler(this, e);
        }
        #endregion

        #region 只读属性
        /// <summary>
        /// 获取或人工设置文件当前的播放状态
        /// </summary>
        public FilePlayBackState PlayState
        {
            // Returns only what this class last assigned. The value is never read back from the
            // player.
            get { return m_PlayState; }
            internal set
            {
                // The event fires only on a real change, so assigning Playing while already
                // Playing raises nothing. Code that writes the internal m_PlayState field directly
                // also skips the event.
                if (m_PlayState != value)
                {
                    m_PlayState = value;
                    OnPlayStateChanged(new FilePlayStateChangedArgs(m_PlayState));
                }
            }
        }
        #endregion

        #region 可读写属性
        /// <summary>
        /// 获取或设置文件播放的速度，默认速度为普通速度
        /// </summary>
        /// <value>要设置的播放速度</value>
        /// <exception cref="System.Exception">设置该文件播放速度失败</exception>        
        public PlayFileSpeed PlaySpeed
        {
            get { return m_speed; }
            set
            {
                // When the owner or the player is missing, the new speed is silently dropped and
                // the getter keeps returning the old value.
                if (CanOperate())
                {
                    // m_speed is updated before the player call, so if SetPlaySpeed throws,
                    // PlaySpeed still reports the requested value. The player receives the enum's
                    // underlying integer.
                    try
                    {
                        //改变值
                        m_speed = value;
                        //设置文件播放速度
                        player.SetPlaySpeed((int)m_speed);
                        LoggingService.Debug("player.SetPlaySpeed((int)m_speed);" + ((int)m_speed).ToString());
                    }
                    catch (Exception e)
                    {
                        // Callers only ever see System.Exception. The original type is lost, and
                        // the message holds the full ToString text, including the inner stack
                        // trace. The same wrapping recurs throughout the methods below.
                        throw new System.Exception(e.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// 获取视频播放的拥有者
        /// </summary>
        internal ViewPlay Owner
        {
            get { return m_owner; }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 不能操作文件的几种情况
        /// </summary>
        /// <returns></returns>
        private bool CanOperate()
        {
            // The constructor has already dereferenced the owner, so a false result here can only
            // come from NetViewPlay1 being null when this object was built. The VideoFile-based
            // open and download methods, the by-time methods and PlayFrame do not call this check.
            if (m_owner != null && player != null)
                return true;
            return false;
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// 逐帧暂停/播放
        /// </summary>
        /// <param name="FrameCount">要播放的帧数，取值在 0-10</param>
        public void PlayFrame(int FrameCount)
        {
            // There is no CanOperate check and no range check, so FrameCount goes to the player
            // unchanged. The state becomes Playing after the call whatever it was before.
            player.PlaySomeFrame(FrameCount);
            this.PlayState = FilePlayBackState.Playing;
        }
        /// <summary>
        /// 开始播放视频文件,该方法由于没传入JPEG的文件创建时间
        /// 造成了文件随机播放的BUG
        /// </summary>
        /// <param name="Camera">表示要播放哪台摄像机的视频文件</param>
        /// <param name="srcFileName">视频文件的名字</param>
        /// <param name="srcFileSize">视频文件的文件大小</param>
        /// <returns>打开视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool OpenFile(CameraDevice Camera, string srcFileName, string SrcFileCreateTime, int srcFileSize, FileStorePostion srcFilePosition, string desFullFileName)
        {
            // Returns false without touching the player when the owner, the player or the camera
            // is missing.
            if (CanOperate() && Camera != null)
            {
                try
                {
                    if (Camera != null && Camera.IncludedRoute != null)
                        player.SetUserID(Camera.IncludedRoute.LoginID);
                    // The stored record gets an empty destination name, even though
                    // desFullFileName is still passed to the player below.
                    m_VideoFile = new VideoFile(Camera, srcFileName, SrcFileCreateTime, srcFilePosition, srcFileSize, "");
                    // The fourth argument 0 selects playback; the DownLoad overloads pass 1 to
                    // this same call.
                    player.FileDownLoadORPlayBack(Camera.ID, srcFileName, srcFileSize, 0, (int)srcFilePosition, desFullFileName);
                    this.PlayState = FilePlayBackState.Playing;
                    // The owner is notified only after the state change, so PlayStateChanged
                    // handlers run before the owner's playback handler.
                    m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }


        /// <summary>
        /// 开始播放视频文件,该方法提供正确的JPEG文件时间
        /// </summary>
        /// <param name="Camera">表示要播放哪台摄像机的视频文件</param>
        /// <param name="srcFileName">视频文件的名字</param>
        /// <param name="srcFileSize">视频文件的文件大小</param>
        /// <returns>打开视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool OpenFile(CameraDevice Camera, string srcFileName, int srcFileSize, FileStorePostion srcFilePosition, string desFullFileName)
        {
            if (CanOperate() && Camera != null)
            {
                try
                {
                    if (Camera != null && Camera.IncludedRoute != null)
                        player.SetUserID(Camera.IncludedRoute.LoginID);
                    // Same sequence as the overload above, except that no creation time is given
                    // to the VideoFile constructor.
                    m_VideoFile = new VideoFile(Camera, srcFileName, srcFilePosition, srcFileSize, "");
                    player.FileDownLoadORPlayBack(Camera.ID, srcFileName, srcFileSize, 0, (int)srcFilePosition, desFullFileName);
                    this.PlayState = FilePlayBackState.Playing;
                    m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }


        /// <summary>
        /// 公开的视频文件播放方法
        /// </summary>
        /// <param name="VideoFile">待播放的视频文件</param>
        /// <returns>打开视频文件是否成功</returns>
        public bool OpenFile(VideoFile VideoFile)
        {
            try
            {
                // The file is stored before any player call. If the player then throws, VideoFile
                // already points at the new file while PlayState keeps its previous value. A null
                // argument fails on the next line and is rethrown wrapped.
                m_VideoFile = VideoFile;
                if (VideoFile.Camera != null && VideoFile.Camera.IncludedRoute != null)
                    player.SetUserID(VideoFile.Camera.IncludedRoute.LoginID);
                // Both branches choose the same route; the N+1 branch only adds a log line.
                // Example: with a selected decoder whose IsLocalPlay is true and an owner VideoNo
                // of 2, the stream goes to pane 2 through PlayScreenFileSplitWithSize. With
                // VideoNo 0 or no local-play decoder, it goes through FileDownLoadORPlayBackForIP
                // in mode 0.
                if (VideoFile.IsN1Back)
                {
                    LoggingService.Debug("开始N+1备份播放");
                        //在编码器中直接拉流
                        if (VirtualDecoderService.Instance.SelecetdDecoder != null && VirtualDecoderService.Instance.SelecetdDecoder.IsLocalPlay 
                            && m_owner.VideoNo!=0 /*当前不属于分屏子窗口,主要处理拉流的时候分屏第二个窗格回放问题*/)
                        {
                            // The ShowScreamInLocal setting, true by default, is sent as 1 or 0
                            // before the pane stream starts.
                            player.SetViewBack(PropertyService.Get("ShowScreamInLocal", true) ? 1 : 0);
                            // This path sends VideoFile.Name rather than SourceFileName, together
                            // with the module context's IP and port.
                            player.PlayScreenFileSplitWithSize(m_owner.VideoNo, VideoFile.Camera.ID, VideoFile.Name, "", "", ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, (int)VideoFile.SourceFilePosition, VideoFile.SourceFileSize);
                        }
                        else
                            player.FileDownLoadORPlayBackForIP(VideoFile.Camera.ID, VideoFile.SourceFileName, VideoFile.SourceFileSize, 0,
                                (int)VideoFile.SourceFilePosition, VideoFile.DestinationFileName, VideoFile.BakType, VideoFile.IsN1Back ? 1 : 0);
                }
               
                 //本地编码器拉流无需传递IP地址
                else if (VirtualDecoderService.Instance.SelecetdDecoder != null && VirtualDecoderService.Instance.SelecetdDecoder.IsLocalPlay 
                    && m_owner.VideoNo != 0 /*当前不属于分屏子窗口,主要处理拉流的时候分屏第二个窗格回放问题*/)
                {
                    player.SetViewBack(PropertyService.Get("ShowScreamInLocal", true) ? 1 : 0);
                    player.PlayScreenFileSplitWithSize(m_owner.VideoNo, VideoFile.Camera.ID, VideoFile.Name, "", "", ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, (int)VideoFile.SourceFilePosition, VideoFile.SourceFileSize);
                }
                else
                    player.FileDownLoadORPlayBackForIP(VideoFile.Camera.ID, VideoFile.SourceFileName, VideoFile.SourceFileSize, 0,
                         (int)VideoFile.SourceFilePosition, VideoFile.DestinationFileName, VideoFile.BakType, VideoFile.IsN1Back ? 1 : 0);
                // The state changes first, then the file is marked as playing, and only then is
                // the owner told.
                this.PlayState = FilePlayBackState.Playing;
                if (VideoFile != null)
                    VideoFile.UpdatePlayingState(true);
                m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// 停止播放/下载视频文件
        /// </summary>
        /// <returns>操作视频文件是否成功</returns>
        public bool Stop()
        {
            if (CanOperate())
            {
                try
                {
                    LoggingService.Debug("准备停止文件回放");
                    // After the player stops, the state goes to Stop and the current file's
                    // playing mark is cleared. The file itself stays stored in VideoFile.
                    player.StopVideoFilePlay();
                    this.PlayState = FilePlayBackState.Stop;
                    if (this.VideoFile != null)
                    this.VideoFile.UpdatePlayingState(false);
                    LoggingService.Debug("已停止文件回放");

                    m_owner.OnStopFilePlayBack(m_owner, EventArgs.Empty);
                    return true;
                }
                catch (Exception e)
                {
                    // Unlike the other operations, a failure here is shown to the user, logged and
                    // turned into a false return instead of being rethrown. If StopVideoFilePlay
                    // is the call that threw, PlayState keeps its old value.
                    MessageService.ShowError(e.Message);
                    LoggingService.Error(e);
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 暂停播放视频文件
        /// </summary>
        /// <returns>操作视频文件是否成功</returns>
        public bool Pause()
        {
            if (CanOperate())
            {
                try
                {
                    // Argument 1 pauses, and Play passes 0 to the same call to resume. The owner
                    // hears of the pause only after the state becomes Pause.
                    player.PauseVideoFilePlay(1);
                    this.PlayState = FilePlayBackState.Pause;
                    m_owner.OnPauseFilePlayBack(m_owner, EventArgs.Empty);
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 继续播放视频文件,在调用播放之前必须调用<see cref="VideoFilePlayBack"/>的Pause 方法
        /// 否则无任何效果
        /// </summary>
        /// <returns>操作视频文件是否成功</returns>
        public bool Play()
        {
            if (CanOperate())
            {
                try
                {
                    // PlayState becomes Playing whatever the previous state was. Unlike Pause,
                    // this sends the owner no notification.
                    player.PauseVideoFilePlay(0);
                    this.PlayState = FilePlayBackState.Playing;
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 开始按时间播放视频文件,该方法由于没传入JPEG的文件创建时间
        /// 造成了文件随机播放的BUG
        /// </summary>
        /// <param name="Camera">表示要播放哪台摄像机的视频文件</param>
        /// <param name="SrcFileCreateTime">指定要开始播放的文件对应帧的创建时间</param>
        /// <param name="BeginTime">视频文件开始时间</param>
        /// <param name="EndTime">视频文件结束时间</param>
        /// <returns>打开视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool PlayWithTime(CameraDevice Camera, string SrcFileCreateTime, string BeginTime, string EndTime, FileStorePostion srcPosition)
        {
            try
            {
                // There is no CanOperate check. A null Camera fails at Camera.ID and comes back as
                // a wrapped System.Exception. The time strings go to the player unparsed.
                if (Camera != null && Camera.IncludedRoute != null)
                    player.SetUserID(Camera.IncludedRoute.LoginID);
                m_VideoFile = new VideoFileTimeslice(Camera, SrcFileCreateTime, BeginTime, EndTime, srcPosition, "");
                player.FileDownLoadORPlayBackWithTime(Camera.ID, BeginTime, EndTime, 0, (int)srcPosition, "");
                this.PlayState = FilePlayBackState.Playing;
                m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }


        /// <summary>
        /// 开始按时间播放视频文件,该方法提供正确的JpEG文件时间
        /// </summary>
        /// <param name="Camera">表示要播放哪台摄像机的视频文件</param>
        /// <param name="BeginTime">视频文件开始时间</param>
        /// <param name="EndTime">视频文件结束时间</param>
        /// <returns>打开视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool PlayWithTime(CameraDevice Camera, string BeginTime, string EndTime, FileStorePostion srcPosition)
        {
            try
            {
                if (Camera != null && Camera.IncludedRoute != null)
                    player.SetUserID(Camera.IncludedRoute.LoginID);
                // Same as the overload above, but with an empty creation time.
                m_VideoFile = new VideoFileTimeslice(Camera, "", BeginTime, EndTime, srcPosition, "");
                player.FileDownLoadORPlayBackWithTime(Camera.ID, BeginTime, EndTime, 0, (int)srcPosition, "");
                this.PlayState = FilePlayBackState.Playing;
                m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// 按时间公开播放视频文件方法
        /// </summary>
        /// <param name="VideoFileInformation">待播放的时间段视频文件</param>
        /// <returns>打开视频文件是否成功</returns>
        public bool PlayWithTime(VideoFileTimeslice VideoFileInformation)
        {
            try
            {
                // A null argument returns false without touching the player or the state.
                if (VideoFileInformation != null)
                {
                    if (VideoFileInformation.Camera != null && VideoFileInformation.Camera.IncludedRoute != null)
                        player.SetUserID(VideoFileInformation.Camera.IncludedRoute.LoginID);
                    // Here PlayState is set to Playing, and PlayStateChanged raised, before the
                    // player call. If that call throws, listeners have already seen Playing and
                    // the stored file has not yet been replaced.
                    this.PlayState = FilePlayBackState.Playing;
                    m_VideoFile = VideoFileInformation;
                    // this.VideoFile reads the value just stored. Both branches make the identical
                    // by-time call in mode 0, and IsN1Back is forwarded as 1 or 0; the N+1 branch
                    // only adds a log line.
                    if (this.VideoFile.IsN1Back)
                    {
                        LoggingService.Debug("开始N+1备份按时间段播放");
                           //新增N+1拉流接口
                            player.FileDownLoadORPlayBackWithTimeForIP(VideoFileInformation.Camera.ID, VideoFileInformation.BeginTime, VideoFileInformation.EndTime, 0,
                            (int)VideoFileInformation.SourceFilePosition, VideoFileInformation.DestinationFileName, VideoFileInformation.BakType, VideoFileInformation.IsN1Back ? 1 : 0);
                    }
                    else
                        player.FileDownLoadORPlayBackWithTimeForIP(VideoFileInformation.Camera.ID, VideoFileInformation.BeginTime, VideoFileInformation.EndTime, 0,
                          (int)VideoFileInformation.SourceFilePosition, VideoFileInformation.DestinationFileName, VideoFileInformation.BakType, VideoFileInformation.IsN1Back ? 1 : 0);
                    if (VideoFileInformation != null)
                        VideoFileInformation.UpdatePlayingState(true);
                    m_owner.OnFilePlayBack(m_owner, EventArgs.Empty);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }
        /// <summary>
        /// 移动到指定的偏移位置,并且应该在播放的时候才有效
        /// 如果在停止的时候播放move to,再播放,播出来的图象仍是停止时的图象,之后运行正常
        /// </summary>
        /// <param name="OffSet">要播放的位置偏移量,应位于 0-100 之间</param>
        /// <returns>移动是否成功,成功返回<c>true</c>,失败返回<c>false</c></returns>
        public bool MoveTo(int OffSet)
        {
            // Negative offsets return false. Values above 100 are capped, so 150 reaches the
            // player as 100.
            if (OffSet >= 0 && CanOperate())
            {
                // The owner's OnMoveToOffSet runs first and receives the uncapped offset: with 150
                // the owner sees 150 while the player seeks to 100. If the owner's handler throws,
                // no seek happens.
                try
                {
                    //触发拖动进度条的事件
                    m_owner.OnMoveToOffSet(m_owner, new MoveToOffsetArgs(OffSet));
                    player.SetPlayOffset(OffSet > 100 ? 100 : OffSet);
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 开始下载视频文件,该方法由于没传入JPEG的文件创建时间
        /// 造成了文件随机播放的BUG
        /// </summary>
        /// <param name="Camera">要下载哪台摄像机的视频文件</param>
        /// <param name="SrcFileCreateTime">Jpeg创建时间</param>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="srcFileSize">源文件大小</param>
        /// <param name="srcPosition">视频文件保存位置</param>
        /// <param name="desFullFileName">要保存到本地的文件名</param>
        /// <returns>下载视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoad(CameraDevice Camera, string SrcFileCreateTime, string srcFileName, int srcFileSize, FileStorePostion srcPosition, string desFullFileName)
        {
            // A size of zero or less returns false before any player call. Unlike playback, a
            // download sends no owner notification.
            if (CanOperate() && Camera != null && srcFileSize > 0)
            {
                try
                {
                    if (Camera != null && Camera.IncludedRoute != null)
                        player.SetUserID(Camera.IncludedRoute.LoginID);
                    m_VideoFile = new VideoFile(Camera, srcFileName, SrcFileCreateTime, srcPosition, srcFileSize, desFullFileName);
                    // Mode 1 asks the same call used for playback to download into
                    // desFullFileName, and the state becomes DownLoad instead of Playing.
                    player.FileDownLoadORPlayBack(Camera.ID, srcFileName, srcFileSize, 1, (int)srcPosition, desFullFileName);
                     this.PlayState = FilePlayBackState.DownLoad;
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 开始下载视频文件,该方法提供正确的JPEG文件时间
        /// </summary>
        /// <param name="Camera">要下载哪台摄像机的视频文件</param>
        /// <param name="srcFileName">源文件名</param>
        /// <param name="srcFileSize">源文件大小</param>
        /// <param name="srcPosition">视频文件保存位置</param>
        /// <param name="desFullFileName">要保存到本地的文件名</param>
        /// <returns>下载视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoad(CameraDevice Camera, string srcFileName, int srcFileSize, FileStorePostion srcPosition, string desFullFileName)
        {
            if (CanOperate() && Camera != null && srcFileSize > 0)
            {
                try
                {
                    if (Camera != null && Camera.IncludedRoute != null)
                        player.SetUserID(Camera.IncludedRoute.LoginID);
                    // Same sequence as the overload above, without the creation time.
                    m_VideoFile = new VideoFile(Camera, srcFileName, srcPosition, srcFileSize, desFullFileName);
                    player.FileDownLoadORPlayBack(Camera.ID,srcFileName, srcFileSize, 1, (int)srcPosition, desFullFileName);
                    this.PlayState = FilePlayBackState.DownLoad;
                    return true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 公开的视频文件下载方法
        /// </summary>
        /// <param name="VideoFile">待下载的视频文件</param>
        /// <returns>操作视频文件是否成功</returns>
        public bool DownLoad(VideoFile VideoFile)
        {
            try
            {
                // There is no CanOperate or null check. A null VideoFile fails here, and a null
                // Camera fails at Camera.ID. Both come back wrapped.
                if (VideoFile.Camera != null && VideoFile.Camera.IncludedRoute != null)
                    player.SetUserID(VideoFile.Camera.IncludedRoute.LoginID);
                m_VideoFile = VideoFile;
                // Both branches issue the same mode-1 FileDownLoadORPlayBackForIP call; the N+1
                // branch only adds a log entry. The file is not marked as playing and the owner is
                // not notified.
                if (VideoFile.IsN1Back)
                {
                    LoggingService.Debug("开始N+1备份下载");
                     player.FileDownLoadORPlayBackForIP(VideoFile.Camera.ID, VideoFile.SourceFileName, VideoFile.SourceFileSize, 1,
                     (int)VideoFile.SourceFilePosition, VideoFile.DestinationFileName, VideoFile.BakType, VideoFile.IsN1Back ? 1 : 0);
                }
                else
                    player.FileDownLoadORPlayBackForIP(VideoFile.Camera.ID, VideoFile.SourceFileName, VideoFile.SourceFileSize, 1,
                    (int)VideoFile.SourceFilePosition, VideoFile.DestinationFileName, VideoFile.BakType, VideoFile.IsN1Back ? 1 : 0);

                this.PlayState = FilePlayBackState.DownLoad;
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }


        /// <summary>
        /// 按指定时间下载视频文件,该方法由于没传入JPEG的文件创建时间
        /// 造成了文件随机播放的BUG
        /// </summary>
        /// <param name="Camera">要下载哪台摄像机的视频文件</param>
        /// <param name="SrcFileCreateTime">参考创建时间</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="srcPosition">源文件保存位置</param>
        /// <param name="desFileName">目的文件名</param>
        /// <returns>下载视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoadWithTime(CameraDevice Camera, string SrcFileCreateTime, string StartTime, string EndTime, FileStorePostion srcPosition, string desFileName)
        {
            try
            {
                if (Camera != null && Camera.IncludedRoute != null)
                    player.SetUserID(Camera.IncludedRoute.LoginID);
                // Builds a time-slice record that keeps the destination name. The by-time player
                // call gets mode 1 and the same destination.
                m_VideoFile = new VideoFileTimeslice(Camera, SrcFileCreateTime, StartTime, EndTime, srcPosition, desFileName);
                player.FileDownLoadORPlayBackWithTime(Camera.ID, StartTime, EndTime, 1, (int)srcPosition, desFileName);
                this.PlayState = FilePlayBackState.DownLoad;
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// 按指定时间下载视频文件,该方法提供正确的JPEG文件时间
        /// </summary>
        /// <param name="Camera">要下载哪台摄像机的视频文件</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="srcPosition">源文件保存位置</param>
        /// <param name="desFileName">目的文件名</param>
        /// <returns>下载视频文件是否成功</returns>
        [Obsolete("已经过期并且不再维护的方法,请不要使用")]
        public bool DownLoadWithTime(CameraDevice Camera, string StartTime, string EndTime, FileStorePostion srcPosition, string desFileName)
        {
            try
            {
                if (Camera != null && Camera.IncludedRoute != null)
                    player.SetUserID(Camera.IncludedRoute.LoginID);
                // Same as the overload above, but with an empty creation time.
                m_VideoFile = new VideoFileTimeslice(Camera, "", StartTime, EndTime, srcPosition, desFileName);
                player.FileDownLoadORPlayBackWithTime(Camera.ID, StartTime, EndTime, 1, (int)srcPosition, desFileName);
                this.PlayState = FilePlayBackState.DownLoad;
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }


        /// <summary>
        /// 按指定时间下载视频文件,该方法提供正确的JPEG文件时间
        /// </summary>
        /// <param name="FileInformation">待下载的时间段视频文件</param>
        /// <returns>文件下载是否成功</returns>
        public bool DownLoadWithTime(VideoFileTimeslice FileInformation)
        {
            try
            {
                // A null argument fails here and is rethrown wrapped. Unlike PlayWithTime, there
                // is no null guard that returns false.
                if (FileInformation.Camera != null && FileInformation.Camera.IncludedRoute != null)
                    player.SetUserID(FileInformation.Camera.IncludedRoute.LoginID);
                m_VideoFile = FileInformation;
                // Both branches run the same mode-1 by-time download, and IsN1Back is forwarded as
                // 1 or 0. PlayState becomes DownLoad only after the call returns, so a player
                // failure leaves the state unchanged.
                if (this.VideoFile.IsN1Back)
                {
                        player.FileDownLoadORPlayBackWithTimeForIP(FileInformation.Camera.ID, FileInformation.BeginTime, FileInformation.EndTime, 1,
                        (int)FileInformation.SourceFilePosition, FileInformation.DestinationFileName, FileInformation.BakType, FileInformation.IsN1Back ? 1 : 0);
                    
                }
                else

                    player.FileDownLoadORPlayBackWithTimeForIP(FileInformation.Camera.ID, FileInformation.BeginTime, FileInformation.EndTime, 1,
                        (int)FileInformation.SourceFilePosition, FileInformation.DestinationFileName, FileInformation.BakType, FileInformation.IsN1Back ? 1 : 0);
                this.PlayState = FilePlayBackState.DownLoad;
                return true;
            }
            catch (Exception e)
            {
                throw new System.Exception(e.ToString());
            }
        }

        #endregion

        #region 只读属性

        /// <summary>
        /// 获取当前播放的视频文件
        /// </summary>
        /// <value>当前播放的视频文件</value>
        public AbstractVideoFile VideoFile
        {
            get { return m_VideoFile; }
            internal set
            {
                // Assigning through this setter only swaps the stored file. It raises no
                // PlayStateChanged and calls UpdatePlayingState on neither the old nor the new
                // file.
                if (m_VideoFile != value)
                    m_VideoFile = value;
            }
        }
        #endregion
    }

}
