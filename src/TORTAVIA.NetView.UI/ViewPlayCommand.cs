/*
 * Menu conditions and commands for play windows in an ICSharpCode.Core add-in tree. Each condition
 * evaluator looks at the menu's caller and reports whether an entry applies: whether the window is
 * playing, recording, magnified, or has a camera to replay. Each command acts on its Owner: it
 * switches camera-side power outputs, starts or stops video, restores magnification, toggles sound
 * and the real-time or fluency play model, takes single or timed snapshots, or starts a recording.
 * Live windows (IViewPlay) and file playback (IFilePlayBack) build their snapshot and recording
 * file names from different data, and several Run methods catch exceptions and pass them to
 * LoggingService.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放窗口相关指令定义
    /// <para>当前类别中包含了所有相关的控制指令定义</para>
    /// </summary>
    public class IsRealPlayingCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IViewPlay viewplay = caller as IViewPlay;
            // True only for a live window that is playing and whose play state is Normal.
            return (viewplay != null && viewplay.IsPlaying && viewplay.CurrentPlayState == ViewPlayStates.Normal);
        }
    }

    /// <summary>
    /// The power commands share one shape: the owner is cast to IControlableViewPlay and, when that
    /// succeeds, one output is switched; a window that is not controllable is left unchanged.
    /// </summary>
    public class LightPowerOnCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.LightPower = Power.On;
            }
        }
    }
    public class LightPowerOffCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.LightPower = Power.Off;
            }
        }
    }
    public class FanPowerOnCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.FanPower = Power.On;
            }
        }
    }
    public class FanPowerOffCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.FanPower = Power.Off;
            }
        }
    }
    public class WipperPowerOnCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.WiperPower = Power.On;
            }
        }
    }
    public class WipperPowerOffCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.WiperPower = Power.Off;
            }
        }
    }
    public class HeaterPowerOnCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.HeaterPower = Power.On;
            }
        }
    }
    public class HeaterPowerOffCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.HeaterPower = Power.Off;
            }
        }
    }
    public class AUXPowerOnCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.AUXPower = Power.On;
            }
        }
    }
    public class AUXPowerOffCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            IControlableViewPlay viewplay = Owner as IControlableViewPlay;

            if (viewplay != null)
            {
                viewplay.AUXPower = Power.Off;
            }
        }
    }


    public class PlayVideoCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IViewPlay viewplay = caller as IViewPlay;

            // Offers replay when the window has no camera now but remembers the last one it
            // showed.
            return (viewplay != null && viewplay.CameraDevice == null && viewplay.LastCameraDevice != null);
        }
    }


    public class PlayVideoCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay viewplay = Owner as IViewPlay;

                // An owner that is not an IViewPlay makes this call throw, and the catch below
                // logs it instead of letting it reach the menu.
                viewplay.PlayVideo();
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }
    public class StopVideoCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IViewPlay viewplay = caller as IViewPlay;
            // True whenever the window has a camera device attached.
            return (viewplay != null && viewplay.CameraDevice != null);
        }
    }
    public class StopVideoCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                IViewPlay viewplay = Owner as IViewPlay;
                viewplay.StopVideo();
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }
  
    public class StopAllVideoCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                Control control = Owner as Control;
                // The window sits in a ControlViewPlay, whose parent is the ViewPlayManager.
                ViewPlayManager viewManager = control.Parent.Parent as ViewPlayManager;
                // If the control is not nested that way, viewManager is null, and the resulting
                // exception is caught and logged below.
                viewManager.StopAllPlay();
			}
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }
    public class IsMagnifyCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IPlay viewplay = caller as IPlay;
            // Any magnify state other than NoMagnify counts as magnified.
            return (viewplay != null && viewplay.PartMagnifyState != VideoMagnify.NoMagnify);
        }
    }
    /// <summary>
    /// Unlike most commands here, this one has no try block and ignores an owner that is not an
    /// IPlay.
    /// </summary>
    class StopMagnifyCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            IPlay viewplay = Owner as IPlay;
            if (viewplay != null)
            {
                viewplay.ReStoreVideo();
            }
        }
    }

    public class SoundCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            base.Run();
        }
        /// <summary>
        /// 获取或设置当前播放窗口是否开启声音。
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                // The tick is read from the ControlViewPlay that hosts the menu's caller, so it
                // shows that window's actual sound setting; a caller without such a parent reads
                // as unchecked.
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;

                return (cvp != null && cvp.Sound);

            }
            set
            {
                // The base state is updated before the window, and a caller without a
                // ControlViewPlay parent changes only the base state.
                base.IsChecked = value;
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;
                if (cvp != null)
                {
                    cvp.Sound = value;
                }
            }
        }
    }

    public class RealTimeModeCommand : AbstractCheckableMenuCommand
    {
        /// <summary>
        /// 获取或设置当前播放窗口是否采用实时模式。
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;

                // Only an IViewPlay player can report a play model; any other player reads as
                // unchecked.
                return (cvp != null && cvp.Player is IViewPlay && (cvp.Player as IViewPlay).VideoPlayModel == PlayModel.RealTime);
            }
            set
            {
                base.IsChecked = value;
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;
                // Unchecking selects Fluency, so this entry and FluencyModeCommand, which does the
                // reverse, show opposite states for the same window.
                if (cvp != null && cvp.Player is IViewPlay)
                {
                    (cvp.Player as IViewPlay).VideoPlayModel = value ? PlayModel.RealTime : PlayModel.Fluency;
                }
            }
        }
    }

    public class FluencyModeCommand : AbstractCheckableMenuCommand
    {
        /// <summary>
        /// 获取或设置当前播放窗口是否采用流畅模式。
        /// </summary>
        public override bool IsChecked
        {
            get
            {
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;
                return (cvp != null && cvp.Player is IViewPlay && (cvp.Player as IViewPlay).VideoPlayModel == PlayModel.Fluency);
            }
            set
            {
                base.IsChecked = value;
                ControlViewPlay cvp = ((Owner as MenuCheckBox).Caller as Control).Parent as ControlViewPlay;
                if (cvp != null && cvp.Player is IViewPlay)
                {
                    (cvp.Player as IViewPlay).VideoPlayModel = value ? PlayModel.Fluency : PlayModel.RealTime;
                }
            }
        }

    }

    public class DisableSoundCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IPlay viewPlay = caller as IPlay;

            // Offered only while the window plays with sound on.
            return (viewPlay.IsPlaying && viewPlay.Sound);
        }
    }

    public class DisableSoundCommand : AbstractMenuCommand  
    {
        public override void Run()
        {
            try
            {
                IViewPlay viewplay = Owner as IViewPlay;
                viewplay.Sound = false;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }


    public class CatchPictureCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IPlay viewplay = caller as IPlay;

            // Snapshots are offered only while the window is playing.
            return (viewplay.IsPlaying);
        }
    }


    public class CatchPictureCommand : AbstractMenuCommand
    {
        /// <summary>
        /// After a snapshot, this timer copies the picture under a second name; m_FileName and
        /// fileNametext carry the two paths from Run to the tick handler.
        /// </summary>
        private Timer timerChenge = new Timer();
        private string m_FileName=""; //照片名称
        private string fileNametext="";//照片杀毒软件监控后的名称
        public override void Run()
        {
            try
            {
                IViewPlay viewPlay;

                if (Owner is IViewPlay)
                {
                    viewPlay = Owner as IViewPlay;
                    // The picture path comes from VideoConfigService for the window's current
                    // camera.
                    m_FileName = VideoConfigService.GetPictureFullName(viewPlay.CameraDevice,false);
                    bool IsCatchPicture = PropertyService.Get<bool>("IsCatchPicture", false);
                    if (IsCatchPicture)
                    {
                        // Cuts the picture name at its first '[' and keeps what follows the last
                        // '.' before that point; for example "a.b[1].jpg" gives "b". A name
                        // without '[' makes Remove throw, the catch logs it, and no picture is
                        // saved.
                        string filetext = m_FileName.Remove(m_FileName.IndexOf('[')).Remove(0, m_FileName.Remove(m_FileName.IndexOf('[')).LastIndexOf('.') + 1);
                        DateTime d = System.DateTime.Now;
                        string datatime = d.ToString("yyyyMMddHHmmss");
                        // The second name joins a fixed prefix, the current time as
                        // yyyyMMddHHmmss, a run of zeros, the kept part and a fixed suffix.
                        fileNametext = "C777" + datatime+"000000000" + filetext + "1.jpg";
                        timerChenge.Tick += new EventHandler(timerChenge_Tick);
                        timerChenge.Interval = 2000;
                        // The copy is attempted two seconds later, after SavePicture below has
                        // already run.
                        timerChenge.Start();
                    }
                    viewPlay.SavePicture(m_FileName);
                }
                else if (Owner is IFilePlayBack)
                {
                    IFilePlayBack receiverFilePlayBack = Owner as IFilePlayBack;
                    // Playback snapshots are named from the file's camera, creation time and
                    // source position rather than from a live camera.
                    FileSaveInformation fileSaveTag = new FileSaveInformation(receiverFilePlayBack.VideoFile.Camera, receiverFilePlayBack.VideoFile.FileCreateTime);
                    fileSaveTag.StorePosition = receiverFilePlayBack.VideoFile.SourceFilePosition;
                    receiverFilePlayBack.SavePicture(VideoConfigService.GetPictureFullName(fileSaveTag));
                }
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }

        private void timerChenge_Tick(object sender, EventArgs e)
        {
            string Imagepath = PropertyService.Get<string>("Imagepath", ""); //保存照片的路径
            bool changeImage = PropertyService.Get<bool>("IsChangeImage", false); //是否更换照片名称
            // The copy is made only when renaming is enabled and a target folder is set; otherwise
            // the timer simply stops.
            if (changeImage&&Imagepath!="")
            {
                string fileNameref = Imagepath + "\\" + fileNametext;
                try
                {
                    System.IO.File.Copy(m_FileName, fileNameref);
                }
                catch
                {
                    // A failed copy, for example when the source is missing or the target file
                    // already exists, returns before Stop, so the timer tries again every two
                    // seconds.
                    return;
                }


            }
            timerChenge.Stop();
           
        }

    }

    public class TimingCatchPictureCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            ViewPlay viewPlay = caller as ViewPlay;

            // Compares the timer state with the condition's TimerEnabled property (false when
            // absent), so one evaluator can show the start entry while stopped and the stop entry
            // while running.
            return (viewPlay != null && viewPlay.SavePictureTimer.Enabled == condition.Properties.Get<bool>("TimerEnabled", false));
        }
    }

    public class StartTimingCatchPictureCommand : CatchedExceptionCommand
    {
        ViewPlay m_Owner;
        protected override void InternalRun()
        {
            if (Owner is ViewPlay)
            {
                m_Owner = Owner as ViewPlay;
                // The configured interval is in seconds; for example, 5 gives a 5000 ms timer.
                m_Owner.SavePictureTimer.Interval = VideoConfigService.CatchPictureTimerInterval * 1000;
                // Removing each handler before adding it keeps repeated runs of this command from
                // attaching it twice, so one tick saves one picture.
                m_Owner.SavePictureTimer.Tick -= new EventHandler(SavePictureTimer_Tick);
                m_Owner.SavePictureTimer.Tick += new EventHandler(SavePictureTimer_Tick);
                m_Owner.AfterStopAction -= new EventHandler(Player_AfterStopAction);
                // Stopping or uninitializing the window switches the timer off, so timed snapshots
                // end with the video.
                m_Owner.AfterStopAction += new EventHandler(Player_AfterStopAction);
                m_Owner.AfterUnInitialize -= new EventHandler(Player_AfterStopAction);
                m_Owner.AfterUnInitialize += new EventHandler(Player_AfterStopAction);
                m_Owner.SavePictureTimer.Enabled = true;
            }
        }

        private void Player_AfterStopAction(object sender, EventArgs e)
        {
            (sender as ViewPlay).SavePictureTimer.Enabled = false;
        }

        private void SavePictureTimer_Tick(object sender, EventArgs e)
        {
            // Uses the window stored by the last InternalRun, not the timer that raised the tick.
            if (m_Owner != null)
            {
                // The IViewPlay branch is tried first; the playback branch runs only for a window
                // that is not an IViewPlay.
                if (m_Owner is IViewPlay)
                {
                    (m_Owner as IViewPlay).SavePicture(VideoConfigService.GetPictureFullName(m_Owner.CameraDevice, false));
                }
                else if (m_Owner is IFilePlayBack)
                {
                    IFilePlayBack receiverFilePlayBack = m_Owner as IFilePlayBack;
                    FileSaveInformation fileSaveTag = new FileSaveInformation(receiverFilePlayBack.VideoFile.Camera, receiverFilePlayBack.VideoFile.FileCreateTime);
                    fileSaveTag.StorePosition = receiverFilePlayBack.VideoFile.SourceFilePosition;
                    receiverFilePlayBack.SavePicture(VideoConfigService.GetPictureFullName(fileSaveTag));
                }
            }
        }
    }

    public class StopTimingCatchPictureCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (Owner is ViewPlay)
            {
                ViewPlay viewPlay = Owner as ViewPlay;
                if (viewPlay != null)
                {
                    // Only disables the timer; the handlers stay attached for the next start.
                    viewPlay.SavePictureTimer.Enabled = false;
                }
            }
        }
    }

    public class StartRecordCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IPlay viewPlay = caller as IPlay;

            // This condition and StopRecordCondition are exact complements on IsRecording.
            return (viewPlay.IsRecording==false);
        }
    }

    public class StartRecordCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                IPlay viewPlay = Owner as IPlay;  //获取通道

                // Stays empty when the owner is neither a live window nor file playback, and then
                // no recording starts.
                string recordFullName = string.Empty; //文件保存路径

                if (viewPlay is IViewPlay)
                {//直接播放不在文件回放
                    IViewPlay playCtrl = viewPlay as IViewPlay;  //通道控制对象
                    // Live recordings are named from the camera, playback recordings from the
                    // file's camera, creation time and source position.
                    recordFullName = VideoConfigService.GetRecordFullName(playCtrl.CameraDevice, false);//获取当前监控点录像的存储路径
                }
                else if (viewPlay is IFilePlayBack)
                { //文件回放
                    IFilePlayBack playCtrl = viewPlay as IFilePlayBack;  //文件回放对象
                    FileSaveInformation fileSaveTag = new FileSaveInformation(playCtrl.VideoFile.Camera, playCtrl.VideoFile.FileCreateTime); //文件回放一些基本记录
                    fileSaveTag.StorePosition = playCtrl.VideoFile.SourceFilePosition;
                    recordFullName = VideoConfigService.GetRecordFullName(fileSaveTag);
                }

                if (recordFullName != string.Empty)
                {
                    viewPlay.StartRecordVideo(recordFullName); //开始录像（文件路径）
                }
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }

    public class StopRecordCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            IPlay viewPlay = caller as IPlay;

            return (viewPlay.IsRecording);
        }
    }
}
