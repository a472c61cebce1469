// Stand-in for the ActiveX video player NETVIEWPLAYERADV as wrapped by AxImp (AxNETVIEWPLAYERADVLib.AxNetViewPlay),
// written from its callers in src/TORTAVIA.NetView.UI. A UserControl, because an AxHost cannot host the OCX under
// Mono. It draws the camera it is asked to play (the identifier, the display name and stream source the client
// passes with SetParameter 1 and 2) and the player's state, and raises the player's events:
// - NotifyPlatState with the client's state codes: 2 connecting, 3 connected, 7 requesting video, 9 playing,
//   10 playing and recording, 13 stopped, 21 file playback paused, 4 connection failed (no server given);
// - NotifyDataRate (kbps) each second while playing, NotifyFilePercent (0..100) while a recorded file plays or
//   downloads, NotifyParameter (1 = seconds left, 2 = kbps) while downloading, NotifySelectRECT when a rectangle is
//   dragged in magnify mode, NotifySnapComplete after GetPicture, and the mouse and key events of the OCX.
// GetPicture writes an image of what it draws (BMP, JPEG or PNG by extension); SaveVideoFile(1, path) starts a real
// Motion-JPEG file that grows by two frames a second until SaveVideoFile(2, ...); a download writes such a file of
// the requested span. PTZ commands go to the CMS stand-in at the address given (CmsServer.ControlPtz); those it
// accepts move the drawn view, and presets keep and restore positions.
// There is no video decoding, sound output or network transfer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TORTAVIA.NetView.Proxy.DllImport;

namespace AxNETVIEWPLAYERADVLib
{
    [ToolboxItem(false)]
    public class AxNetViewPlay : UserControl
    {
        enum PlayMode
        {
            None,
            Live,
            File,
            Download
        }

        /// <summary>PTZ command numbers as the client sends them (dwPTZCommand).</summary>
        const int LightPower = 0, WiperPower = 1, FanPower = 2, HeaterPower = 3, AuxPower = 4, ZoomIn = 5, ZoomOut = 6,
            FocusIn = 7, FocusOut = 8, IrisEnlarge = 9, IrisShring = 10, TiltUp = 11, TiltDown = 12, PanLeft = 13,
            PanRight = 14, PanAuto = 15, SetPreset = 16, ClearPreset = 17, GoToPreset = 18;

        const int TickMilliseconds = 100;
        static readonly Size FrameSize = new Size(352, 288);

        readonly Timer timer = new Timer();
        readonly List<KeyValuePair<DateTime, int>> scheduledStates = new List<KeyValuePair<DateTime, int>>();
        readonly Dictionary<int, float[]> presets = new Dictionary<int, float[]>();
        readonly Dictionary<int, string> parameters = new Dictionary<int, string>();
        readonly Random random = new Random();

        string centerIP = "";
        int centerPort;
        string userId = "";
        PlayMode mode = PlayMode.None;
        string cameraId = "";
        int state;
        int dataRate;
        int ticks;

        // the view: pan and tilt in scene units, zoom factor, focus and iris as drawn blur and brightness
        float pan, tilt, zoom = 1f, focus, iris;
        int moveCommand = -1;
        int moveSpeed = 50;
        bool panAuto;
        readonly bool[] powers = new bool[5];

        bool sound;
        bool stateBar = true;
        bool controlFromScreen;
        bool magnifyMode;
        RectangleF magnifyRect = RectangleF.Empty;
        bool rubberBand;
        Point rubberStart, rubberEnd;
        Point controlPoint;
        bool controlling;
        bool picInPicEnabled;
        int picInPicSeconds;
        bool showPicInPic;
        string screenSplit = "";
        int priority;

        // recorded file playback and download
        string fileName = "";
        double fileSeconds;
        double filePosition;
        double fileSpeed = 1.0;
        bool filePaused;
        int lastPercent = -1;
        FileStream downloadStream;
        int downloadFrames;
        int downloadedFrames;

        // local recording
        FileStream recordStream;
        string recordPath = "";
        int recordPart;
        DateTime recordStarted;
        bool recordCover;
        int recordSpanMinutes;
        int recordSpaceMegabytes;

        public AxNetViewPlay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.Black;
            TabStop = true;
            AllowDrop = true;
            timer.Interval = TickMilliseconds;
            timer.Tick += new EventHandler(timer_Tick);
        }

        #region 事件
        public event _INetViewPlayEvents_LButtonDownEventHandler LButtonDown;
        public event _INetViewPlayEvents_LButtonUpEventHandler LButtonUp;
        public event _INetViewPlayEvents_RButtonDownEventHandler RButtonDown;
        public event _INetViewPlayEvents_RButtonUpEventHandler RButtonUp;
        public event _INetViewPlayEvents_MouseMoveEventHandler MouseMoveEvent;
        public event EventHandler LButtonDblClk;
        public event _INetViewPlayEvents_KeyDownEventHandler KeyDownEvent;
        public event _INetViewPlayEvents_KeyUpEventHandler KeyUpEvent;
        public event _INetViewPlayEvents_NotifyPlatStateEventHandler NotifyPlatState;
        public event _INetViewPlayEvents_NotifyDataRateEventHandler NotifyDataRate;
        public event _INetViewPlayEvents_NotifyFilePercentEventHandler NotifyFilePercent;
        public event _INetViewPlayEvents_NotifyDataLoseRateEventHandler NotifyDataLoseRate;
        public event _INetViewPlayEvents_NotifySelectRECTEventHandler NotifySelectRECT;
        public event _INetViewPlayEvents_MouseWheelEventHandler MouseWheelEvent;
        public event _INetViewPlayEvents_NotifyParameterEventHandler NotifyParameter;
        public event _INetViewPlayEvents_NotifySnapCompleteEventHandler NotifySnapComplete;
        #endregion

        #region 会话
        /// <summary>
        /// Every method of this control works before its window handle exists, unlike an AxImp
        /// wrapper, which throws InvalidActiveXStateException when a method is called before the
        /// ActiveX control has been created.
        /// </summary>
        public void InitVideoPlay(string pszCenterIP, int nPort)
        {
            centerIP = pszCenterIP ?? "";
            centerPort = nPort;
        }

        public void ExitVideoPlay()
        {
            StopEverything();
            centerIP = "";
            timer.Stop();
            Invalidate();
        }

        public void SetUserID(string userID)
        {
            userId = userID ?? "";
        }

        /// <summary>1: the display name of what plays, 2: its stream source; other types are kept as given.</summary>
        public void SetParameter(int paramType, string paramValue)
        {
            parameters[paramType] = paramValue ?? "";
            Invalidate();
        }

        public string GetParameter(int paramType)
        {
            string value;
            return parameters.TryGetValue(paramType, out value) ? value : "";
        }

        public int GetPlayerState()
        {
            return state;
        }

        public int GetDataRate()
        {
            return dataRate;
        }
        #endregion

        #region 实时视频
        public void PlayVideo(string pszCameraID, string pszCenterIP, int nPort)
        {
            StopEverything();
            cameraId = pszCameraID ?? "";
            if (!string.IsNullOrEmpty(pszCenterIP)) centerIP = pszCenterIP;
            if (nPort > 0) centerPort = nPort;
            mode = PlayMode.Live;
            timer.Start();
            if (centerIP.Length == 0 || cameraId.Length == 0)
            {
                Schedule(2, 1);
                Schedule(4, 4);
                mode = PlayMode.None;
                return;
            }
            // no network to wait for: the camera plays as soon as it is opened, even while the UI thread is busy
            Schedule(2, 0);
            Schedule(3, 0);
            Schedule(7, 0);
            Schedule(9, 0);
            timer_Tick(timer, EventArgs.Empty);
        }

        public void StopVideo()
        {
            if (mode == PlayMode.Live)
            {
                StopEverything();
                Schedule(13, 1);
            }
        }

        public void PlaySound(string pszCameraID)
        {
            sound = true;
            Invalidate();
        }

        public void StopSound(string pszCameraID)
        {
            sound = false;
            Invalidate();
        }

        public void SetPriorityOfVideo(int PriorityFlag)
        {
            priority = PriorityFlag;
        }

        public void DisplayRightButtoonMenu(int displayFlag)
        {
            // The stand-in has no menu of its own: right clicks always reach RButtonDown/RButtonUp.
        }

        public void StateBarDisplay(int displayFlag)
        {
            stateBar = displayFlag != 0;
            Invalidate();
        }

        public void EnableCTRLfromScreen(int ScreenCTRLflag)
        {
            controlFromScreen = ScreenCTRLflag != 0;
            controlling = false;
            Cursor = controlFromScreen ? Cursors.Hand : Cursors.Default;
        }

        public void MagnifyDisplay(int bMagnify)
        {
            magnifyMode = bMagnify != 0;
            if (!magnifyMode) magnifyRect = RectangleF.Empty;
            rubberBand = false;
            Cursor = magnifyMode ? Cursors.Cross : Cursors.Default;
            Invalidate();
        }

        public void EnablePicInPIc(int isEnable, int nInternal)
        {
            picInPicEnabled = isEnable != 0;
            picInPicSeconds = nInternal;
            showPicInPic = picInPicEnabled;
            Invalidate();
        }

        public void ShowPicInPic(int bShow)
        {
            showPicInPic = picInPicEnabled && bShow != 0;
            Invalidate();
        }

        /// <summary>Splits the picture into the given channels (comma separated) of a decoder screen.</summary>
        public void SetScreenSplit(string channel, int nScreen)
        {
            screenSplit = channel ?? "";
            Invalidate();
        }

        public void SetViewBack(int isViewBack)
        {
            parameters[-1] = isViewBack.ToString();
        }
        #endregion

        #region 云台控制
        public void ControlCamera(string pszCameraID, string pszCenterIP, int nPort, int dwPTZCommand, int dwStop)
        {
            if (CmsServer.ControlPtz(pszCenterIP, nPort, pszCameraID, dwPTZCommand, dwStop, 0) == 0) Ptz(dwPTZCommand, dwStop, 0);
        }

        /// <summary>param1: 0 start, 1 stop (or the preset number for preset commands); param2: speed 1..100.</summary>
        public void ControlEncoderCamera(string pszCameraID, string pszCenterIP, int nPort, int dwPTZCommand, int param1, int param2, int param3, int param4)
        {
            if (CmsServer.ControlPtz(pszCenterIP, nPort, pszCameraID, dwPTZCommand, param1, param2) == 0) Ptz(dwPTZCommand, param1, param2);
        }

        void Ptz(int command, int param, int speed)
        {
            if (mode != PlayMode.Live) return;
            switch (command)
            {
                case LightPower:
                case WiperPower:
                case FanPower:
                case HeaterPower:
                case AuxPower:
                    powers[command] = param == 0;
                    break;
                case SetPreset:
                    presets[param] = new float[] { pan, tilt, zoom, focus, iris };
                    break;
                case ClearPreset:
                    presets.Remove(param);
                    break;
                case GoToPreset:
                    float[] p;
                    if (presets.TryGetValue(param, out p))
                    {
                        pan = p[0]; tilt = p[1]; zoom = p[2]; focus = p[3]; iris = p[4];
                    }
                    panAuto = false;
                    break;
                case PanAuto:
                    panAuto = param == 0;
                    break;
                default:
                    if (param == 0)
                    {
                        moveCommand = command;
                        moveSpeed = speed > 0 ? speed : 50;
                        panAuto = false;
                    }
                    else if (moveCommand == command)
                    {
                        moveCommand = -1;
                    }
                    break;
            }
            Invalidate();
        }

        void MoveView(int command, float step)
        {
            switch (command)
            {
                case TiltUp: tilt -= step; break;
                case TiltDown: tilt += step; break;
                case PanLeft: pan -= step; break;
                case PanRight: pan += step; break;
                case ZoomIn: zoom = Math.Min(8f, zoom * (1f + step / 100f)); break;
                case ZoomOut: zoom = Math.Max(1f, zoom / (1f + step / 100f)); break;
                case FocusIn: focus = Math.Min(10f, focus + step / 10f); break;
                case FocusOut: focus = Math.Max(-10f, focus - step / 10f); break;
                case IrisEnlarge: iris = Math.Min(100f, iris + step); break;
                case IrisShring: iris = Math.Max(-100f, iris - step); break;
            }
        }
        #endregion

        #region 抓图与录像
        public void GetPicture(string pszSavePath)
        {
            using (Bitmap b = RenderFrame(Width > 0 && Height > 0 ? Size : FrameSize))
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(pszSavePath));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                // through a managed stream, so that MONO_IOMAP maps a path with backslashes (libgdiplus does not)
                using (FileStream file = File.Create(pszSavePath))
                    b.Save(file, FormatOf(pszSavePath));
            }
            if (NotifySnapComplete != null)
                NotifySnapComplete(this, new _INetViewPlayEvents_NotifySnapCompleteEvent(pszSavePath));
        }

        /// <summary>1 starts recording into the file, 2 stops it.</summary>
        public void SaveVideoFile(int SaveFlag, string SaveVideoPath)
        {
            if (SaveFlag == 1)
            {
                CloseRecord();
                recordPath = SaveVideoPath;
                recordPart = 0;
                OpenRecord(SaveVideoPath);
                timer.Start();
                if (state == 9) Schedule(10, 0);
            }
            else if (SaveFlag == 2)
            {
                CloseRecord();
                if (state == 10) Schedule(9, 0);
            }
        }

        public void EnableRecodeCover(int benable)
        {
            recordCover = benable != 0;
        }

        /// <summary>While enabled, a recording goes on in a new file (name_1, name_2...) every span minutes or space MB.</summary>
        public void SetRecodeCoverParam(int nRecoderSpan, int nSpaceCheckThreshold)
        {
            recordSpanMinutes = nRecoderSpan;
            recordSpaceMegabytes = nSpaceCheckThreshold;
        }

        void OpenRecord(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            recordStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            recordStarted = DateTime.Now;
            WriteFrame(recordStream);
        }

        void CloseRecord()
        {
            if (recordStream != null)
            {
                recordStream.Close();
                recordStream = null;
            }
        }

        void WriteFrame(Stream stream)
        {
            using (Bitmap b = RenderFrame(FrameSize))
            using (MemoryStream ms = new MemoryStream())
            {
                b.Save(ms, ImageFormat.Jpeg);
                ms.WriteTo(stream);
                stream.Flush();
            }
        }

        void RecordTick()
        {
            if (recordStream == null || ticks % 5 != 0) return;
            WriteFrame(recordStream);
            if (recordCover && ((recordSpanMinutes > 0 && (DateTime.Now - recordStarted).TotalMinutes >= recordSpanMinutes)
                || (recordSpaceMegabytes > 0 && recordStream.Length >= recordSpaceMegabytes * 1024L * 1024L)))
            {
                CloseRecord();
                recordPart++;
                OpenRecord(Path.Combine(Path.GetDirectoryName(recordPath), Path.GetFileNameWithoutExtension(recordPath)
                    + "_" + recordPart + Path.GetExtension(recordPath)));
            }
        }

        static ImageFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".gif":
                    return ImageFormat.Gif;
                default:
                    return ImageFormat.Bmp;
            }
        }
        #endregion

        #region 录像文件回放与下载
        public void FileDownLoadORPlayBack(string ptzCameraID, string pFileName, int FileSize, int IsDownLoad, int IsStore, string SaveFilePath)
        {
            StartFile(ptzCameraID, pFileName, SecondsOfSize(FileSize), IsDownLoad != 0, SaveFilePath);
        }

        public void FileDownLoadORPlayBackForIP(string ptzCameraID, string pFileName, int FileSize, int IsDownLoad, int IsStore, string SaveFilePath, int bakType, int isN1bak)
        {
            StartFile(ptzCameraID, pFileName, SecondsOfSize(FileSize), IsDownLoad != 0, SaveFilePath);
        }

        public void FileDownLoadORPlayBackWithTime(string ptzCameraID, string BeginTime, string EndTime, int IsDownLoad, int IsStore, string SaveFilePath)
        {
            StartFile(ptzCameraID, BeginTime + " - " + EndTime, SecondsBetween(BeginTime, EndTime), IsDownLoad != 0, SaveFilePath);
        }

        public void FileDownLoadORPlayBackWithTimeForIP(string ptzCameraID, string BeginTime, string EndTime, int IsDownLoad, int IsStore, string SaveFilePath, int bakType, int isN1bak)
        {
            StartFile(ptzCameraID, BeginTime + " - " + EndTime, SecondsBetween(BeginTime, EndTime), IsDownLoad != 0, SaveFilePath);
        }

        /// <summary>Plays a recorded file on a split of a local decoder screen; here in this control.</summary>
        public void PlayScreenFileSplitWithSize(int channel, string pszCameraID, string pszFileName, string pszSartTime, string pszEndTime, string pszTVSIP, int TVSPort, int IsStore, int FileSize)
        {
            StartFile(pszCameraID, pszFileName, SecondsOfSize(FileSize), false, "");
        }

        public void StopVideoFilePlay()
        {
            if (mode == PlayMode.File || mode == PlayMode.Download)
            {
                StopEverything();
                Schedule(13, 1);
            }
        }

        /// <summary>1 pauses, 0 resumes; either goes back to the normal speed.</summary>
        public void PauseVideoFilePlay(int PauseFlag)
        {
            if (mode != PlayMode.File) return;
            filePaused = PauseFlag != 0;
            fileSpeed = 1.0;
            Schedule(filePaused ? 21 : 9, 0);
        }

        /// <summary>0 twice as fast, 1 normal, 2 half as fast (from 1/16 to 16 times).</summary>
        public void SetPlaySpeed(int Speed)
        {
            if (Speed == 0) fileSpeed = Math.Min(16.0, fileSpeed * 2);
            else if (Speed == 2) fileSpeed = Math.Max(1.0 / 16, fileSpeed / 2);
            else fileSpeed = 1.0;
            Invalidate();
        }

        /// <summary>Moves the playing position to the percentage given (0..100).</summary>
        public void SetPlayOffset(int Offset)
        {
            if (mode != PlayMode.File) return;
            filePosition = fileSeconds * Math.Max(0, Math.Min(100, Offset)) / 100.0;
            Invalidate();
        }

        /// <summary>Steps a paused playback forward by the number of frames (25 a second).</summary>
        public void PlaySomeFrame(int nNum)
        {
            if (mode != PlayMode.File) return;
            filePaused = true;
            filePosition = Math.Min(fileSeconds, filePosition + nNum / 25.0);
            Invalidate();
        }

        static double SecondsOfSize(int fileSize)
        {
            // a recorded file of about 64 kB a second, at least half a minute long
            return Math.Max(30.0, Math.Min(3600.0, fileSize / 65536.0));
        }

        static double SecondsBetween(string begin, string end)
        {
            DateTime b, e;
            if (DateTime.TryParse(begin, CultureInfo.InvariantCulture, DateTimeStyles.None, out b)
                && DateTime.TryParse(end, CultureInfo.InvariantCulture, DateTimeStyles.None, out e) && e > b)
                return Math.Min(24 * 3600.0, (e - b).TotalSeconds);
            return 60.0;
        }

        void StartFile(string camera, string name, double seconds, bool download, string savePath)
        {
            StopEverything();
            cameraId = camera ?? "";
            fileName = name ?? "";
            fileSeconds = seconds;
            filePosition = 0;
            fileSpeed = 1.0;
            filePaused = false;
            lastPercent = -1;
            timer.Start();
            Schedule(2, 1);
            Schedule(3, 2);
            if (download)
            {
                mode = PlayMode.Download;
                string dir = Path.GetDirectoryName(Path.GetFullPath(savePath));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                downloadStream = new FileStream(savePath, FileMode.Create, FileAccess.Write, FileShare.Read);
                // one frame for each recorded second, at most 300, written over a few seconds
                downloadFrames = (int)Math.Max(1, Math.Min(300, seconds));
                downloadedFrames = 0;
            }
            else
            {
                mode = PlayMode.File;
                Schedule(7, 3);
                Schedule(9, 4);
            }
        }

        void FileTick()
        {
            if (mode == PlayMode.File && state == 9 && !filePaused)
            {
                filePosition += fileSpeed * TickMilliseconds / 1000.0;
                if (filePosition >= fileSeconds)
                {
                    filePosition = fileSeconds;
                    RaisePercent(100);
                    StopEverything();
                    Schedule(13, 0);
                    return;
                }
                RaisePercent((int)(filePosition * 100 / fileSeconds));
            }
            else if (mode == PlayMode.Download && state == 3 && downloadStream != null)
            {
                for (int i = 0; i < 3 && downloadedFrames < downloadFrames; i++, downloadedFrames++)
                {
                    filePosition = fileSeconds * downloadedFrames / downloadFrames;
                    WriteFrame(downloadStream);
                }
                RaisePercent(downloadedFrames * 100 / downloadFrames);
                if (ticks % 10 == 0 && NotifyParameter != null)
                {
                    int left = (downloadFrames - downloadedFrames) / 30 + 1;
                    NotifyParameter(this, new _INetViewPlayEvents_NotifyParameterEvent(1, left, 0));
                    NotifyParameter(this, new _INetViewPlayEvents_NotifyParameterEvent(2, (int)(downloadStream.Length / 1024 / Math.Max(1, ticks / 10)), 0));
                }
                if (downloadedFrames >= downloadFrames)
                {
                    StopEverything();
                    Schedule(13, 0);
                }
            }
        }

        void RaisePercent(int percent)
        {
            if (percent == lastPercent) return;
            lastPercent = percent;
            if (NotifyFilePercent != null)
                NotifyFilePercent(this, new _INetViewPlayEvents_NotifyFilePercentEvent(percent));
        }
        #endregion

        #region 状态
        void StopEverything()
        {
            CloseRecord();
            if (downloadStream != null)
            {
                downloadStream.Close();
                downloadStream = null;
            }
            scheduledStates.Clear();
            mode = PlayMode.None;
            moveCommand = -1;
            panAuto = false;
            sound = false;
            dataRate = 0;
            magnifyRect = RectangleF.Empty;
            Invalidate();
        }

        /// <summary>Raises the state after the given number of ticks, in order, from the timer.</summary>
        void Schedule(int code, int afterTicks)
        {
            scheduledStates.Add(new KeyValuePair<DateTime, int>(DateTime.Now.AddMilliseconds(afterTicks * TickMilliseconds), code));
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            ticks++;
            while (scheduledStates.Count > 0 && scheduledStates[0].Key <= DateTime.Now)
            {
                int code = scheduledStates[0].Value;
                scheduledStates.RemoveAt(0);
                state = code;
                if (NotifyPlatState != null)
                    NotifyPlatState(this, new _INetViewPlayEvents_NotifyPlatStateEvent(code));
            }
            if (mode == PlayMode.Live && (state == 9 || state == 10))
            {
                if (moveCommand >= 0) MoveView(moveCommand, moveSpeed / 25f);
                if (controlling) MoveTowards(controlPoint);
                if (panAuto) pan += 1.5f;
                if (ticks % 10 == 0)
                {
                    dataRate = 480 + random.Next(80) + (priority != 0 ? 128 : 0);
                    if (NotifyDataRate != null)
                        NotifyDataRate(this, new _INetViewPlayEvents_NotifyDataRateEvent(dataRate));
                    if (NotifyDataLoseRate != null)
                        NotifyDataLoseRate(this, new _INetViewPlayEvents_NotifyDataLoseRateEvent(0));
                }
            }
            else if (mode == PlayMode.File && state == 9 && ticks % 10 == 0 && NotifyDataRate != null)
            {
                dataRate = (int)(512 * fileSpeed);
                NotifyDataRate(this, new _INetViewPlayEvents_NotifyDataRateEvent(dataRate));
            }
            FileTick();
            RecordTick();
            if (Visible && IsHandleCreated) Invalidate();
            // the timer runs only while something plays, records or is about to be reported
            if (mode == PlayMode.None && scheduledStates.Count == 0 && recordStream == null && !panAuto) timer.Stop();
        }
        #endregion

        #region 绘制
        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics, ClientRectangle);
            if (rubberBand)
            {
                using (Pen p = new Pen(Color.Yellow) { DashStyle = DashStyle.Dash })
                    e.Graphics.DrawRectangle(p, RubberRectangle());
            }
        }

        Bitmap RenderFrame(Size size)
        {
            Bitmap b = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(b))
                Render(g, new Rectangle(Point.Empty, b.Size));
            return b;
        }

        void Render(Graphics g, Rectangle r)
        {
            g.FillRectangle(Brushes.Black, r);
            if (r.Width < 2 || r.Height < 2) return;
            bool showing = (mode == PlayMode.Live && (state == 9 || state == 10)) || mode == PlayMode.File || mode == PlayMode.Download;
            if (showing)
            {
                GraphicsState gs = g.Save();
                g.SetClip(r);
                if (!magnifyRect.IsEmpty)
                {
                    // digital magnification: the selected part fills the picture
                    g.TranslateTransform(r.X, r.Y);
                    g.ScaleTransform(r.Width / magnifyRect.Width, r.Height / magnifyRect.Height);
                    g.TranslateTransform(-magnifyRect.X, -magnifyRect.Y);
                    DrawScene(g, new Rectangle(0, 0, r.Width, r.Height));
                }
                else
                {
                    DrawScene(g, r);
                }
                g.Restore(gs);
                if (showPicInPic)
                {
                    Rectangle inset = new Rectangle(r.Right - r.Width / 3 - 4, r.Top + 4, r.Width / 3, r.Height / 3);
                    GraphicsState gs2 = g.Save();
                    g.SetClip(inset);
                    DrawScene(g, inset, -picInPicSeconds);
                    g.Restore(gs2);
                    g.DrawRectangle(Pens.White, inset);
                    DrawText(g, "-" + picInPicSeconds + "s", inset.X + 2, inset.Y + 2, Color.White);
                }
            }
            else
            {
                using (Pen p = new Pen(Color.FromArgb(40, 40, 40)))
                {
                    g.DrawLine(p, r.Left, r.Top, r.Right, r.Bottom);
                    g.DrawLine(p, r.Right, r.Top, r.Left, r.Bottom);
                }
            }
            if (screenSplit.Length > 0)
            {
                string[] channels = screenSplit.Split(',');
                int n = (int)Math.Ceiling(Math.Sqrt(channels.Length));
                for (int i = 1; i < n; i++)
                {
                    g.DrawLine(Pens.Gray, r.Left + r.Width * i / n, r.Top, r.Left + r.Width * i / n, r.Bottom);
                    g.DrawLine(Pens.Gray, r.Left, r.Top + r.Height * i / n, r.Right, r.Top + r.Height * i / n);
                }
            }
            DrawOverlay(g, r);
        }

        void DrawScene(Graphics g, Rectangle r)
        {
            DrawScene(g, r, 0);
        }

        void DrawScene(Graphics g, Rectangle r, int secondsBack)
        {
            double t = mode == PlayMode.Live ? (DateTime.Now - DateTime.Today).TotalSeconds + secondsBack : filePosition;
            int seed = 0;
            foreach (char c in cameraId) seed = seed * 31 + c;
            Color sky = Color.FromArgb(40 + Math.Abs(seed % 60), 70 + Math.Abs(seed / 7 % 60), 120 + Math.Abs(seed / 13 % 80));
            int light = (int)Math.Max(-80, Math.Min(80, iris / 2 + (powers[LightPower] ? 30 : 0)));
            sky = Shade(sky, light);
            float cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f;
            GraphicsState gs = g.Save();
            g.TranslateTransform(cx, cy);
            g.ScaleTransform(zoom, zoom);
            g.TranslateTransform(-cx - pan, -cy - tilt);
            RectangleF world = new RectangleF(r.X - 2000, r.Y - 2000, r.Width + 4000, r.Height + 4000);
            float horizon = r.Y + r.Height * 0.55f;
            using (Brush b = new SolidBrush(sky)) g.FillRectangle(b, world.X, world.Y, world.Width, horizon - world.Y);
            using (Brush b = new SolidBrush(Shade(Color.FromArgb(60, 90, 50), light))) g.FillRectangle(b, world.X, horizon, world.Width, world.Bottom - horizon);
            using (Pen p = new Pen(Shade(Color.FromArgb(90, 120, 80), light)))
            {
                for (float x = (float)Math.Floor(world.X / 40) * 40; x < world.Right; x += 40)
                    g.DrawLine(p, x, horizon, cx + (x - cx) * 3, world.Bottom);
            }
            for (int i = 0; i < 6; i++)
            {
                float bx = r.X + (Math.Abs(seed * (i + 3)) % Math.Max(1, r.Width * 2)) - r.Width / 2f;
                float bh = r.Height * (0.15f + (Math.Abs(seed >> i) % 30) / 100f);
                using (Brush b = new SolidBrush(Shade(Color.FromArgb(110 + i * 15, 100 + i * 10, 90), light)))
                    g.FillRectangle(b, bx, horizon - bh, r.Width / 10f, bh);
            }
            // something moving, so that a running picture is seen to run
            float mx = r.X + (float)((t * 40) % (r.Width + 60)) - 30;
            using (Brush b = new SolidBrush(Color.OrangeRed)) g.FillEllipse(b, mx, horizon + r.Height * 0.1f, 24, 14);
            g.Restore(gs);
            if (Math.Abs(focus) > 0.5f)
            {
                using (Brush haze = new SolidBrush(Color.FromArgb((int)Math.Min(160, Math.Abs(focus) * 16), 128, 128, 128)))
                    g.FillRectangle(haze, r);
            }
        }

        static Color Shade(Color c, int delta)
        {
            return Color.FromArgb(Clamp(c.R + delta), Clamp(c.G + delta), Clamp(c.B + delta));
        }

        static int Clamp(int v)
        {
            return Math.Max(0, Math.Min(255, v));
        }

        void DrawOverlay(Graphics g, Rectangle r)
        {
            string name = GetParameter(1);
            string source = GetParameter(2);
            int y = r.Y + 2;
            if (mode == PlayMode.Live || cameraId.Length > 0)
            {
                DrawText(g, (name.Length > 0 ? name + "  " : "") + "[" + cameraId + "]", r.X + 4, y, Color.White);
                y += 14;
                if (source.Length > 0) DrawText(g, source, r.X + 4, y, Color.Gainsboro);
            }
            if (mode == PlayMode.File || mode == PlayMode.Download)
            {
                y += 14;
                DrawText(g, (mode == PlayMode.File ? "PLAYBACK " : "DOWNLOAD ") + fileName, r.X + 4, y, Color.Khaki);
                y += 14;
                DrawText(g, TimeSpan.FromSeconds((int)filePosition) + " / " + TimeSpan.FromSeconds((int)fileSeconds)
                    + (mode == PlayMode.File ? "  x" + fileSpeed.ToString("0.###", CultureInfo.InvariantCulture) : "")
                    + (filePaused ? "  II" : ""), r.X + 4, y, Color.Khaki);
                float w = (r.Width - 8) * (float)(fileSeconds > 0 ? filePosition / fileSeconds : 0);
                g.FillRectangle(Brushes.Khaki, r.X + 4, r.Bottom - (stateBar ? 22 : 6), w, 3);
            }
            if (mode == PlayMode.Live && (state == 9 || state == 10))
                DrawText(g, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), r.Right - 130, r.Y + 2, Color.White);
            int x = r.Right - 16;
            if (recordStream != null)
            {
                g.FillEllipse(Brushes.Red, x, r.Y + 18, 10, 10);
                x -= 14;
            }
            if (sound)
            {
                g.FillPolygon(Brushes.White, new Point[] { new Point(x, r.Y + 21), new Point(x + 4, r.Y + 21), new Point(x + 9, r.Y + 17), new Point(x + 9, r.Y + 29), new Point(x + 4, r.Y + 25), new Point(x, r.Y + 25) });
            }
            string[] powerNames = { "LIGHT", "WIPER", "FAN", "HEATER", "AUX" };
            string on = "";
            for (int i = 0; i < powers.Length; i++)
                if (powers[i]) on += powerNames[i] + " ";
            if (moveCommand >= 0 || panAuto) on += "PTZ ";
            if (on.Length > 0) DrawText(g, on, r.X + 4, r.Bottom - (stateBar ? 34 : 16), Color.LightGreen);
            if (stateBar)
            {
                g.FillRectangle(Brushes.DimGray, r.X, r.Bottom - 16, r.Width, 16);
                DrawText(g, StateText(state) + (dataRate > 0 ? "  " + dataRate + " kbps" : ""), r.X + 4, r.Bottom - 15, Color.White);
            }
        }

        static string StateText(int code)
        {
            switch (code)
            {
                case 0: return "idle";
                case 2: return "connecting...";
                case 3: return "connected";
                case 4: return "connection failed";
                case 7: return "requesting video...";
                case 9: return "playing";
                case 10: return "playing, recording";
                case 13: return "stopped";
                case 21: return "paused";
                default: return "state " + code;
            }
        }

        void DrawText(Graphics g, string text, int x, int y, Color color)
        {
            using (Brush shadow = new SolidBrush(Color.FromArgb(160, 0, 0, 0)))
            using (Brush b = new SolidBrush(color))
            {
                g.DrawString(text, Font, shadow, x + 1, y + 1);
                g.DrawString(text, Font, b, x, y);
            }
        }
        #endregion

        #region 鼠标与键盘
        Rectangle RubberRectangle()
        {
            return Rectangle.FromLTRB(Math.Min(rubberStart.X, rubberEnd.X), Math.Min(rubberStart.Y, rubberEnd.Y),
                Math.Max(rubberStart.X, rubberEnd.X), Math.Max(rubberStart.Y, rubberEnd.Y));
        }

        void MoveTowards(Point p)
        {
            pan += (p.X - Width / 2f) / Math.Max(1, Width) * 8f;
            tilt += (p.Y - Height / 2f) / Math.Max(1, Height) * 8f;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                if (magnifyMode)
                {
                    rubberBand = true;
                    rubberStart = rubberEnd = e.Location;
                }
                else if (controlFromScreen && mode == PlayMode.Live)
                {
                    controlling = true;
                    controlPoint = e.Location;
                }
                if (LButtonDown != null) LButtonDown(this, new _INetViewPlayEvents_LButtonDownEvent(e.X, e.Y));
            }
            else if (e.Button == MouseButtons.Right && RButtonDown != null)
            {
                RButtonDown(this, new _INetViewPlayEvents_RButtonDownEvent(e.X, e.Y));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (rubberBand)
            {
                rubberEnd = e.Location;
                Invalidate();
            }
            if (controlling) controlPoint = e.Location;
            if (MouseMoveEvent != null) MouseMoveEvent(this, new _INetViewPlayEvents_MouseMoveEvent(e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                controlling = false;
                if (rubberBand)
                {
                    rubberBand = false;
                    rubberEnd = e.Location;
                    Rectangle sel = RubberRectangle();
                    if (sel.Width > 4 && sel.Height > 4)
                    {
                        RectangleF current = magnifyRect.IsEmpty ? new RectangleF(0, 0, Width, Height) : magnifyRect;
                        float sx = current.Width / Math.Max(1, Width), sy = current.Height / Math.Max(1, Height);
                        magnifyRect = new RectangleF(current.X + sel.X * sx, current.Y + sel.Y * sy, sel.Width * sx, sel.Height * sy);
                        if (NotifySelectRECT != null)
                            NotifySelectRECT(this, new _INetViewPlayEvents_NotifySelectRECTEvent(sel.X, sel.Y, sel.Width, sel.Height));
                    }
                    Invalidate();
                }
                if (LButtonUp != null) LButtonUp(this, new _INetViewPlayEvents_LButtonUpEvent(e.X, e.Y));
            }
            else if (e.Button == MouseButtons.Right && RButtonUp != null)
            {
                RButtonUp(this, new _INetViewPlayEvents_RButtonUpEvent(e.X, e.Y));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left && LButtonDblClk != null) LButtonDblClk(this, EventArgs.Empty);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (MouseWheelEvent != null)
                MouseWheelEvent(this, new _INetViewPlayEvents_MouseWheelEvent(e.Delta << 16, (e.Y << 16) | (e.X & 0xFFFF)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (KeyDownEvent != null) KeyDownEvent(this, new _INetViewPlayEvents_KeyDownEvent((int)e.KeyCode, 0));
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (KeyUpEvent != null) KeyUpEvent(this, new _INetViewPlayEvents_KeyUpEvent((int)e.KeyCode, 0));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Stop();
                timer.Dispose();
                StopEverything();
            }
            base.Dispose(disposing);
        }
    }
}
