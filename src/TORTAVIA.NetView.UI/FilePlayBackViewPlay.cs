/*
 * Wraps a file playback view so that a FilePlayBackStateBar drives it and shows its progress. The
 * constructor subscribes the bar's play, pause, stop, speed and seek-drag events, and each handler
 * forwards to the inherited playback calls. Playback callbacks flow back the other way into the
 * bar's progress, data rate and playing or paused flags. The file open at the last stop is kept so
 * Play can reopen it after a stop. Snapshots and recording are allowed only while playing, and
 * recording state lives in m_IsRecording and m_SavingVideoFile between the start and stop calls.
 */
using System;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.UI.FilePlayBack;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
	/// <summary>
	/// FilePlayBackViewPlay.
	/// </summary>
	public class FilePlayBackViewPlay : ViewPlay,IFilePlayBack,IPlay
	{
        /// <summary>
        /// Owned bar whose events are wired once in the constructor and which is also handed to the
        /// base class as StateBar.
        /// </summary>
        FilePlayBackStateBar m_StateBar = new FilePlayBackStateBar();
        bool m_Sound = false;
        /// <summary>
        /// True from the start of a progress-bar drag until the seek finishes, so playback progress
        /// does not move the thumb under the user.
        /// </summary>
        bool IsGliding = false;

        /// <summary>
        /// Path given to StartRecordVideo, passed again when recording stops and checked on disk
        /// afterwards.
        /// </summary>
        string m_SavingVideoFile;
        /// <summary>
        /// File that was open at the last stop, captured in OnAfterStopAction and read through
        /// LastVideoFile.
        /// </summary>
        AbstractVideoFile m_LastFile;
        ToolStrip ts;

        string StateBarPath = "/Zxvnms/Workbench/SixteenVideos/DeviceExplorer/ToolBars/Standard";

		#region cTor
        /// <summary>
        /// Any exception during wiring is logged and swallowed, so construction never throws and
        /// the bar may be left partly set up.
        /// </summary>
        public FilePlayBackViewPlay()
		{
            try
            {                
                m_StateBar.BackColor = System.Drawing.Color.Black;
                m_StateBar.Stop += new EventHandler(m_StateBar_Stop);
                m_StateBar.Play += new EventHandler(m_StateBar_Play);
                m_StateBar.Pause += new EventHandler(m_StateBar_Pause);
                m_StateBar.Slower += new EventHandler(m_StateBar_Slower);
                m_StateBar.Faster += new EventHandler(m_StateBar_Faster);
                m_StateBar.Gliding += new EventHandler(m_StateBar_Gliding);
                m_StateBar.Glided += new EventHandler(m_StateBar_Glided);

                StateBar = m_StateBar;
                FilePlaySpeed = 1.0;
                m_StateBar.ShowSpeedUI(FilePlaySpeed);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// Builds the tool strip from the given add-in tree path with this view as owner, styles it
        /// black and keeps it in ts.
        /// </summary>
        private ToolStrip CreateToolbars(string Path)
        {
            ts = ToolbarService.CreateToolStrip(this, Path);
            
            ts.BackColor = System.Drawing.Color.Black;
            ts.RenderMode = ToolStripRenderMode.System;
            ts.GripStyle = ToolStripGripStyle.Hidden;

            return ts;
        }

        /// <summary>
        /// Fires when the drag ends: it seeks to the bar's current value and only then clears
        /// IsGliding, so no progress update lands during the seek.
        /// </summary>
        void m_StateBar_Glided(object sender, EventArgs e)
        {
            LoggingService.Debug("Begin Moveto=" + m_StateBar.ProgressValue.ToString());
            MoveTo(m_StateBar.ProgressValue);
            LoggingService.Debug("Moved to=" + m_StateBar.ProgressValue.ToString());
            IsGliding = false;            
        }
        void m_StateBar_Gliding(object sender, EventArgs e)
        {
            IsGliding = true;
        }

        /// <summary>
        /// A request is forwarded only while FilePlaySpeed is below 16.0, and the bar then shows
        /// whatever speed results.
        /// </summary>
        void m_StateBar_Faster(object sender, EventArgs e)
        {
            if (FilePlaySpeed < 16.0)
            {
                Speed = PlayFileSpeed.Faster;
                m_StateBar.ShowSpeedUI(FilePlaySpeed);
            }
        }

        /// <summary>
        /// Mirror of the faster handler: it forwards only while FilePlaySpeed is above 0.0625, that
        /// is 1/16.
        /// </summary>
        void m_StateBar_Slower(object sender, EventArgs e)
        {
            if (FilePlaySpeed > 0.0625)
            {
                Speed = PlayFileSpeed.Slower;
                m_StateBar.ShowSpeedUI(FilePlaySpeed);
            }            
        }

        void m_StateBar_Pause(object sender, EventArgs e)
        {
            Pause();    
        }

        /// <summary>
        /// From pause it resumes in place. In any other state it reopens the file kept at the last
        /// stop, which happens only when that file is a VideoFile. Either way the speed is reset to
        /// 1.0 afterwards.
        /// </summary>
        void m_StateBar_Play(object sender, EventArgs e)
        {            
            if (FilePlayState == FilePlayBackState.Pause)
            {
                Play();
            }
            else
            {
                AbstractVideoFile f = LastVideoFile;
                if (f is VideoFile)
                {
                    OpenVideoFile(f as VideoFile);
                }

            }
            FilePlaySpeed = 1.0;
        }
        void m_StateBar_Stop(object sender, EventArgs e)
        {
            FilePlaySpeed = 1.0;
            Stop();
        }

        private delegate void RefreshProgressBar(int Percent);
        /// <summary>
        /// Skips updates while dragging or stopped. Called from another thread, it re-enters itself
        /// on the bar's UI thread through Invoke with the same percent.
        /// </summary>
        void RefreshBar(int Percent)
        {
            if (!IsGliding && FilePlayState != FilePlayBackState.Stop)
            {
                if (m_StateBar.InvokeRequired)
                {
                    m_StateBar.Invoke(new RefreshProgressBar(RefreshBar), Percent);
                }
                else
                {
                    m_StateBar.ProgressValue = Percent;
                }
            }
        }

        int lastpercent;

        protected override void OnNotifyDataRate(object sender, DataRateEventArgs e)
        {
            base.OnNotifyDataRate(sender, e);
            // The data rate is ignored once stopped or while disposing, so a late callback cannot
            // repaint a reset or dying bar.
            if (this.FilePlayState != FilePlayBackState.Stop && !this.Disposing)
            {
                m_StateBar.DataRate = e.DataRate;
                m_StateBar.ShowSpeedUI(FilePlaySpeed);
            }
        }

        protected override void OnFilePlayingPercent(object sender, PlayFilePercentArgs e)
        {
            base.OnFilePlayingPercent(sender, e);
            // PlayPercent is a fraction and the cast truncates: 0.375 becomes 37 and 0.999 becomes
            // 99.
            int percent = (int)(e.PlayPercent * 100);

            // The bar is refreshed only when this control needs no invoke, so a callback arriving
            // off the UI thread records lastpercent but leaves the bar unchanged.
            if (FilePlayState!= FilePlayBackState.Stop && !this.InvokeRequired)
            {
                RefreshBar(percent);
            }
            lastpercent = percent;
        }

        protected override void OnFilePlayStateChanged(FilePlayStateChangedArgs e)
        {
            // Every state change returns speed to normal and syncs the bar's buttons before the
            // base raises the change to others.
            FilePlaySpeed = 1.0;
            m_StateBar.Playing = (e.CurrentState == FilePlayBackState.Playing);
            m_StateBar.Paused = (e.CurrentState == FilePlayBackState.Pause);
            base.OnFilePlayStateChanged(e);
        }

        protected override void OnAfterStopAction(EventArgs e)
        {
            base.OnAfterStopAction(e);
            // Captured after the base stop handling so a later Play press can reopen this file.
            m_LastFile = this.VideoFile;
            StopRecordVideo();//防止路测录像后不关闭文件
            // Init runs last and resets the bar only after recording has been closed.
            m_StateBar.Init();
        }
		#endregion
        #region Methods
        public override bool Stop()
        {
            LoggingService.Debug("Stop File");
            // Speed is reset before the base stop runs, whichever path calls Stop.
            FilePlaySpeed = 1.0;
            return base.Stop();
        }

        public override bool SavePicture(string PictureFullName)
        {
            if (IsPlaying)
            {
                // The target folder is created if missing before the picture is written, and the
                // saved event carries the playing file's camera.
                string Path = System.IO.Path.GetDirectoryName(PictureFullName);
                if (!System.IO.Directory.Exists(Path))
                {
                    System.IO.Directory.CreateDirectory(Path);
                }

                LoggingService.Debug(PictureFullName);
                NetViewPlay1.GetPicture(PictureFullName);
                OnPictureSaved(this, new PictureSavedEventArgs(PictureFullName, VideoFile.Camera));

                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool StartRecordVideo(string VideoFullName)
        {
            if (IsPlaying)
            {
                string Path = System.IO.Path.GetDirectoryName(VideoFullName);
                if (!System.IO.Directory.Exists(Path))
                {
                    System.IO.Directory.CreateDirectory(Path);
                }

                LoggingService.Debug(VideoFullName);

                // The flag and path are stored before the player call so StopRecordVideo,
                // including the one in OnAfterStopAction, can close this recording.
                m_IsRecording = true;
                m_SavingVideoFile = VideoFullName;

                // Split recording follows the global config each time a recording starts. Its time
                // and space values are applied before the recording itself begins.
                EnableRecodeCover = TORTAVIA.NetView.AddIn.VideoConfigService.RecordDivision;

                if (EnableRecodeCover)
                {
                    SetRecodeCoverParam(TORTAVIA.NetView.AddIn.VideoConfigService.DivisionRecordTime, TORTAVIA.NetView.AddIn.VideoConfigService.DivisionRecordSpace);
                }

                NetViewPlay1.SaveVideoFile(1, VideoFullName);
                OnBeforeRecording(this, new RecordEventArgs(this.VideoFile.Camera, VideoFullName));
                return true;
            }
            else
            {
                return false;
            }
            
        }

        public override bool StopRecordVideo()
        {
            // Returns false when nothing is recording, so calling it on every stop is harmless.
            if (m_IsRecording)
            {
                NetViewPlay1.SaveVideoFile(2, m_SavingVideoFile);
                m_IsRecording = false;

                // Success and the after-recording event depend only on the file existing on disk.
                // The stored path is cleared only on the failure branch.
                if (File.Exists(m_SavingVideoFile))
                {
                    LoggingService.Debug(Resource.StopRecordVideo + m_SavingVideoFile);
                    OnAfterRecording(this, new RecordEventArgs(this.VideoFile.Camera, m_SavingVideoFile));
                    return true;
                }
                m_SavingVideoFile = "";
                return false;
            }
            else
            {
                return false;
            }
            
        }
        #endregion

        #region IsSound
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public override bool Sound
        {
            set
            {
                // Setting the same value does nothing. The camera comes from VideoFile, so a null
                // file throws inside the try like any player failure.
                if (m_Sound != value)
                {
                    try
                    {
                        m_Sound = value;

                        string CameraId = VideoFile.Camera.ID;
                        if (m_Sound)
                        {
                            NetViewPlay1.PlaySound(CameraId);
                            LoggingService.Debug(Resource.PlaySound + CameraId);
                        }
                        else
                        {
                            NetViewPlay1.StopSound(CameraId);
                            LoggingService.Debug(Resource.StopSound + CameraId);
                        }
                        OnSoundChanged(this, EventArgs.Empty);
                    }
                    catch (Exception e)
                    {
                        // On failure the flag is reverted so it matches the player, and the error
                        // is rethrown as a plain Exception carrying the original text.
                        // SoundChanged is therefore raised only after success.
                        m_Sound = !m_Sound;
                        throw new Exception(e.ToString());
                    }
                }
            }
            get { return m_Sound; }
        }
        #endregion

        /// <summary>
        /// Null until the first stop that runs OnAfterStopAction.
        /// </summary>
        public AbstractVideoFile LastVideoFile
        {
            get
            {
                return m_LastFile;
            }
        }
	}
}
