/*
 * Plays a sound file as the notification for an alarm linkage. SpeechLinkageNotify takes its name
 * and description from localized resources and refreshes them whenever the language changes. When
 * DoNotify runs, it plays the configured SoundFile if that file exists; otherwise it asks
 * AlarmSoundService for the sound mapped to the alarm's DI use kind or fault type.
 * RefreshSpeechConfig copies the shared default sound file in only while Mode is Default.
 * SpeechLinkageString holds the ID and the display texts that InitLanguage overwrites.
 */
using System;
using ICSharpCode.Core;
using System.IO;
using System.Text;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using System.Media;
using TORTAVIA.NetView.Module.Entity;
namespace SpeechLinkageNotify
{
    /// <summary>
    /// 特殊联动通知模式
    /// </summary>
    public enum InfoMode
    {
        /// <summary>
        /// 系统默认配置
        /// </summary>
        Default = 0,
        /// <summary>
        /// 用户自定义
        /// </summary>
        UserDefine
    }    
    /// <summary>
    /// 联动通知,用户可以自定义通知相关参数
    /// </summary>
    [DefaultLinkageNotifyUIInfo(typeof(SpeechLinkageNotifyUIInfo))]
    [DefaultLinkageNotifyEditor(typeof(SpeechLinkageNotifyEditForm))]
    public class SpeechLinkageNotify : ILinkageNotify, IIDName
    {
        #region 私有 
        /// <summary>
        /// 定义的通知播放器
        /// </summary>
        private SoundPlayer m_Player;
        /// <summary>
        /// 通知接口注册类
        /// </summary>
        private ILinkageNotifyRegister m_Register;
        /// <summary>
        /// Set to UserDefine by the constructor, so RefreshSpeechConfig leaves SoundFile untouched
        /// until Mode is switched to Default.
        /// </summary>
        private InfoMode m_Mode;
        /// <summary>
        /// 特殊使用
        /// </summary>
        private bool m_IsNotifyAlarmElimination;
        #endregion

        /// <summary>
        /// The ID is fixed before InitLanguage so that name and description are filled from
        /// resources at once, and the LanguageChanged subscription keeps them current for the life
        /// of the instance.
        /// </summary>
        public SpeechLinkageNotify(ILinkageNotifyRegister Register)
        {
            this.m_ID = SpeechLinkageString.SpeechNotify;
            InitLanguage();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            m_Player = new SoundPlayer();
            this.m_Register = Register;
            //如果没有创建 则创建 
            SpeechDefaultInfo.Instance.Refresh();
            //默认的没有配置文件
            m_Mode = InfoMode.UserDefine;
        }
        #region 国际化处理
        private void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            this.InitLanguage();
        }

        /// <summary>
        /// Writes the localized texts into the shared static SpeechLinkageString fields, so every
        /// instance and ToString see the latest language; m_Name and m_Description are then copied
        /// from those fields.
        /// </summary>
        private void InitLanguage()
        {
            SpeechLinkageString.PlaySound = ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.SpeechNotify.PlaySound");
            SpeechLinkageString.PlaySoundDes = ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.SpeechNotify.SpeechNotifyDes");
            SpeechLinkageString.SoundFile = ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.SpeechNotify.FileName");
            this.m_Name = SpeechLinkageString.PlaySound;
            this.m_Description = SpeechLinkageString.PlaySoundDes;
        }
        #endregion

        private object m_Data;

        private string m_SoundFile = "";
        /// <summary>
        /// 应用的声牌文件
        /// </summary>
        [DefaultLinkageValue()]
        [LocalSaved]
        public string SoundFile
        {
            get
            {
                return m_SoundFile;
            }
            set
            {
                if (m_SoundFile != value)
                {
                    m_SoundFile = value;
                }
            }
        }

        /// <summary>
        /// 定义接口模式
        /// </summary>
        [LocalSaved]
        public InfoMode Mode
        {
            get
            {
                return m_Mode;
            }
            set
            {
                if (m_Mode != value)
                {
                    m_Mode = value;
                }
            }
        }
        /// <summary>
        /// 是否通知消除
        /// </summary>
        [LocalSaved]
        public bool IsNotifyAlarmElimination
        {
            get { return m_IsNotifyAlarmElimination; }
            internal set
            {
                if (m_IsNotifyAlarmElimination != value)
                {
                    m_IsNotifyAlarmElimination = value;
                }
            }
        }
        /// <summary>
        /// 注册类
        /// </summary>
        public ILinkageNotifyRegister Register
        {
            get
            {
                return m_Register;
            }
        }
        /// <summary>
        /// 执行联动通知
        /// </summary>
        /// <param name="e">发生的报警</param>
        public void DoNotify(AlarmEventArgs e)
        {
            // 告警确认不播放语音
            if (e.IsConfirmAction)
            {
                return;
            }
            try
            {
                LoggingService.Debug("播放语音文件");
                string soundurl = "";
                // A user-chosen file wins only when the path is non-null and the file exists on
                // disk; an empty or missing path falls through to the per-alarm mapping below.
                if (this.m_SoundFile != null && File.Exists(m_SoundFile))
                {                    
                    soundurl = m_SoundFile;
                    LoggingService.Debug("播放个性化语音文件");
                }
                else
                {
                    // DI devices are looked up by their use-type kind, and every other device by
                    // the alarm's fault type. GetSoundByFaultType may return null, and
                    // File.Exists(null) returns false, so both an unmapped alarm and a missing
                    // file end up as an empty string.
                    if (e.Alarm.Device is DIDevice)
                    {
                        soundurl = AlarmSoundService.GetDIAlarmSound(DIKindHelper.GetInstanceByID((e.Alarm.Device as DIDevice).DIUseType));
                    }
                    else
                    {
                        soundurl = AlarmSoundService.GetSoundByFaultType(e.Alarm.Fault);
                    }
                    if (!File.Exists(soundurl))
                    {
                        soundurl = "";
                    }
                    LoggingService.Debug("播放通用语音文件：" + soundurl);
                }
                // An empty path means no sound is played. SoundPlayer.Play loads and plays the
                // file on another thread, so this call does not wait for playback.
                if (soundurl != "")
                {
                    this.m_Player.SoundLocation = soundurl;
                    this.m_Player.Play();
                }

            }
            catch (Exception ex)
            {
                // Any failure while resolving or starting the sound is rethrown as a plain
                // Exception whose message is the full text of the original, so the original
                // exception type is not kept.
                throw new Exception(ex.ToString());
            }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }

        private string m_Description = "";

        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        private string m_ID = "";

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        private string m_Name = "";

        /// <summary>
        /// 刷新声牌配置
        /// </summary>
        public void RefreshSpeechConfig()
        {
            // Only Default mode takes the shared default file; in UserDefine mode the saved
            // SoundFile stays as it is.
            if (this.m_Mode == InfoMode.Default)
            {
                m_SoundFile = SpeechDefaultInfo.Instance.SoundFile; 
            }
        }

        public override string ToString()
        {
            // Gives the localized label followed by the path; when no file is set, only the label
            // remains.
            return SpeechLinkageString.SoundFile + this.m_SoundFile;
        }
        public object Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }
    }
    /// <summary>
    /// These defaults hold until the first SpeechLinkageNotify runs InitLanguage, which overwrites
    /// every field except SpeechNotify, the value used as each instance's ID.
    /// </summary>
    public static class SpeechLinkageString
    {
        public static string SpeechNotify = "SpeechNotify";
        public static string PlaySound = "语音通知方式";
        public static string PlaySoundDes = "告警来时，通过播放语音文件来通知用户";
        public static string SoundFile = "语音文件:";
    }
}
