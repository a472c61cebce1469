/*
 * Process-wide video settings: save folders for manual and alarm pictures, recordings and two-way
 * audio, plus timing, serial port and display options. The static constructor loads them once and
 * hooks login and logout, so each login reloads from storage and each logout saves everything
 * back. Most values live in the logged-in user's property store, while the division-record and
 * short-file-back values go to the global PropertyService. Path getters create missing folders and
 * fall back to a data folder under the user config directory. The file-name helpers combine those
 * folders with office names, the camera name, the ID tail and a timestamp.
 */
using System;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using System.IO;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public static class VideoConfigService
    {
        /// <summary>
        /// The path fields start empty, but Load replaces them before any getter can run, because
        /// the static constructor calls it first.
        /// </summary>
        private static string m_ManualPictureSavePath = string.Empty;
        private static string m_ManualRecordSavePath = string.Empty;
        private static string m_AlarmPictureSavePath = string.Empty;
        private static string m_AlarmRecordSavePath = string.Empty;

        private static bool m_PicInPicEnable = false;
        /// <summary>
        /// Static field initializers run before the constructor, so these two reads happen once per
        /// process. Load re-reads the seconds on every login but never the picture extension.
        /// </summary>
        private static int m_PicInPicSeconds = PropertyService.Get<int>("ShortFileBackSeconds",20);
        /// <summary>
        /// Used as the extension at the end of picture file names; the default is .bmp.
        /// </summary>
        private static string m_Pictrue_Prefix = PropertyService.Get<string>("Pictrue_Prefix", ".bmp");
        private static bool m_ShowTooltipForm = true;
        private static string m_BidirectionalAudioPath = string.Empty;
        private static int m_PictureTimerInterval = 60;
        private static int m_FlipTime = 10;
        private static bool m_RecordDivision = false;
        /// <summary>
        /// These have no initializer; Load sets them from the global store.
        /// </summary>
        private static int m_DivisionRecordTime;
        private static int m_DivisionRecordSpace;

        private static int m_SerialPort =1;
        /// <summary>
        /// Load overwrites this true value, and its default is false, so a missing setting ends up
        /// false.
        /// </summary>
        private static bool m_EnablePseudoMagnify = true;
        private static bool m_EncoderUrl = false;

        /// <summary>
        /// Loaded is raised at the end of each Load, and Saved at the end of Save and
        /// SaveDefaultPath.
        /// </summary>
        public static event EventHandler Loaded;
        public static event EventHandler Saved;

        /// <summary>
        /// 微缩图开关事件
        /// </summary>
        public static event EventHandler PicInPicChanged;

        /// <summary>
        /// Runs once, on first use of any member. ModuleManager.Instance and its user context must
        /// already exist at that point, because Load reads them.
        /// </summary>
        static VideoConfigService()
        {
            Load();
            // The handlers stay attached for the life of the process, so every login re-reads all
            // values and raises Loaded again.
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }
        static void Instance_Logouted(object sender, EventArgs e)
        {
            // Persists all in-memory values, including those whose setters do not save by
            // themselves.
            Save();
        }

        static void Instance_Logined(object sender, EventArgs e)
        {
            Load();
        }
        private static void Load()
        {
            // Each path key defaults to the data folder under the user config directory when it is
            // absent.
            m_ManualPictureSavePath = GetValue("ManualPictureSavePath");
            m_ManualRecordSavePath=GetValue("ManualRecordSavePath");
            m_AlarmPictureSavePath=GetValue("AlarmPictureSavePath");
            m_AlarmRecordSavePath=GetValue("AlarmRecordSavePath");
            m_BidirectionalAudioPath = GetValue("BidirectionalAudioPath");
            m_FlipTime = ModuleManager.Instance.Context.User.PropertyService.Get("FlipTime", 10);
            m_SerialPort = ModuleManager.Instance.Context.User.PropertyService.Get("SerialPort", 1);
            m_EnablePseudoMagnify = ModuleManager.Instance.Context.User.PropertyService.Get("EnablePseudoMagnify",false);
            m_PictureTimerInterval = ModuleManager.Instance.Context.User.PropertyService.Get("CatchPictureTimerInterval", 60);
            m_ShowTooltipForm = ModuleManager.Instance.Context.User.PropertyService.Get<bool>("ShowTooltipForm", true);
            m_DivisionRecordSpace = PropertyService.Get<int>("DivisionRecordSpace", 200);
            m_DivisionRecordTime = PropertyService.Get<int>("DivisionRecordTime", 10);
            m_RecordDivision = PropertyService.Get<bool>("RecordDivision", false);
            m_EncoderUrl = ModuleManager.Instance.Context.User.PropertyService.Get("EncoderDeviceUrl", false);

            // PicInPicEnable is not read from storage. Every load, including each login, turns it
            // off without raising PicInPicChanged.
            m_PicInPicEnable = false;
            m_PicInPicSeconds = PropertyService.Get<int>("ShortFileBackSeconds", 20);

            // Raised with a null sender after all fields are set.
            OnLoaded(null, EventArgs.Empty);
        }

        public static bool ShowTooltipForm
        {
            get
            {
                return m_ShowTooltipForm;
            }
            set
            {
                // Writes straight to the user store, and only when the value changes; Saved is not
                // raised.
                if (m_ShowTooltipForm != value)
                {
                    m_ShowTooltipForm = value;
                    ModuleManager.Instance.Context.User.PropertyService.Set<bool>("ShowTooltipForm", m_ShowTooltipForm);
                }
            }
        }

        public static String ManualPictureSavePath
        {
            get
            {
                // The getter trims the path, then makes sure the folder exists. If that throws,
                // for example on an empty string, which Directory.CreateDirectory rejects, the
                // value is replaced by DefaultStorePath and the whole configuration is saved, so
                // the fallback persists.
                m_ManualPictureSavePath = m_ManualPictureSavePath.Trim();
                try
                {
                    EnsurePath(m_ManualPictureSavePath);
                }
                catch
                {
                    LoggingService.Debug("Invalid ManualPictureSavePath config, now will be changed to default path");
                    // The fallback folder is created first. If that also throws, the exception
                    // leaves the getter and the field keeps its old value.
                    EnsurePath(DefaultStorePath);
                    m_ManualPictureSavePath = DefaultStorePath;
                    Save();
                }
                return m_ManualPictureSavePath;
            }
            set
            {
                // Only trims the value and stores it in memory. The folder is checked on the next
                // get and written on the next Save. A null value throws from Trim.
                m_ManualPictureSavePath = value.Trim();
            }
        }

        public static String ManualRecordSavePath
        {
            get
            {
                // Same trim, ensure and fallback steps as ManualPictureSavePath.
                m_ManualRecordSavePath = m_ManualRecordSavePath.Trim();
                try
                {
                    EnsurePath(m_ManualRecordSavePath);
                }
                catch
                {
                    LoggingService.Debug("Invalid ManualRecordSavePath config, now will be changed to default path");
                    EnsurePath(DefaultStorePath);
                    m_ManualRecordSavePath = DefaultStorePath;
                    Save();
                }
                return m_ManualRecordSavePath;
            }
            set
            {
                m_ManualRecordSavePath = value.Trim();
            }
        }

        public static String AlarmPictureSavePath
        {
            get
            {
                // Same trim, ensure and fallback steps as ManualPictureSavePath.
                m_AlarmPictureSavePath = m_AlarmPictureSavePath.Trim();
                try
                {
                    EnsurePath(m_AlarmPictureSavePath);
                }
                catch
                {
                    LoggingService.Debug("Invalid AlarmPictureSavePath config, now will be changed to default path");
                    EnsurePath(DefaultStorePath);
                    m_AlarmPictureSavePath = DefaultStorePath;
                    Save();
                }
                return m_AlarmPictureSavePath;
            }
            set
            {
                m_AlarmPictureSavePath = value.Trim();
            }
        }

        public static String AlarmRecordSavePath
        {
            get
            {
                // Same trim, ensure and fallback steps as ManualPictureSavePath.
                m_AlarmRecordSavePath = m_AlarmRecordSavePath.Trim();
                try
                {
                    EnsurePath(m_AlarmRecordSavePath);
                }
                catch
                {
                    LoggingService.Debug("Invalid AlarmRecordSavePath config, now will be changed to default path");
                    EnsurePath(DefaultStorePath);
                    m_AlarmRecordSavePath = DefaultStorePath;
                    Save();
                }
                return m_AlarmRecordSavePath;
            }
            set
            {
                m_AlarmRecordSavePath = value.Trim();
            }
        }

        /// <summary>
        /// 微缩图是否经用
        /// </summary>
        public static bool PicInPicEnable
        {
            get
            {
                return m_PicInPicEnable;
            }
            set
            {
                // Not persisted. Each set raises PicInPicChanged, even when the value is
                // unchanged, with the new bool boxed as the sender.
                m_PicInPicEnable = value;
                OnPicInPicChanged(value, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 微缩图时间
        /// </summary>
        public static int PicInPicSeconds
        {
            get
            {
                return m_PicInPicSeconds;
            }
            set
            {
                // Kept in memory only; Save stores it in the global store under
                // ShortFileBackSeconds.
                if (m_PicInPicSeconds != value)
                {
                    m_PicInPicSeconds = value;
                }
            }
        }

        public static string BidirectionalAudioPath
        {
            get
            {
                // Same trim, ensure and fallback steps as the other path getters.
                m_BidirectionalAudioPath = m_BidirectionalAudioPath.Trim();
                try
                {
                    EnsurePath(m_BidirectionalAudioPath);
                }
                catch
                {
                    LoggingService.Debug("Invalid BidirectionalAudioPath config, now will be changed to default path");
                    EnsurePath(DefaultStorePath);
                    m_BidirectionalAudioPath = DefaultStorePath;
                    Save();
                }
                return m_BidirectionalAudioPath;
            }
            set
            {
                // The comparison uses the untrimmed value, so setting " x " while "x" is stored
                // counts as a change and triggers a full Save of every setting.
                if (m_BidirectionalAudioPath != value)
                {
                    m_BidirectionalAudioPath = value.Trim();
                    Save();
                }
            }
        }

        public static int CatchPictureTimerInterval
        {
            get
            {
                return m_PictureTimerInterval;
            }
            set
            {
                // Zero, negative and unchanged values are ignored without notice. An accepted
                // value is written directly to the user store: setting 30 over 60 stores 30, while
                // setting -5 keeps 60.
                if (m_PictureTimerInterval != value && value > 0)
                {
                    m_PictureTimerInterval = value;
                    ModuleManager.Instance.Context.User.PropertyService.Set<int>("CatchPictureTimerInterval", value);
                }
            }
        }
        /// <summary>
        /// 视频轮询时间 
        /// </summary>
        public static int FlipTime
        {
            get
            {
                return m_FlipTime;
            }
            set
            {
                // A changed value triggers a full Save, which also raises Saved.
                if (m_FlipTime != value)
                {
                    m_FlipTime = value;
                    Save();
                }
            }
        }

        public static bool RecordDivision
        {
            get
            {
                return m_RecordDivision;
            }
            set
            {
                // This setter and the ones below change memory only. The values persist when Save
                // runs, for example at logout or from another setter that saves.
                m_RecordDivision = value;
            }
        }

        public static int DivisionRecordTime
        {
            get
            {
                return m_DivisionRecordTime;
            }
            set
            {
                m_DivisionRecordTime = value;
            }
        }

        public static int DivisionRecordSpace
        {
            get
            {
                return m_DivisionRecordSpace;
            }
            set
            {
                m_DivisionRecordSpace = value;
            }
        }

        public static int SerialPort
        {
            get
            {
                return m_SerialPort;
            }
            set
            {
                m_SerialPort = value;
            }
        }

        public static bool EnablePseudoMagnify
        {
            get
            {
                return m_EnablePseudoMagnify;
            }
            set
            {
                m_EnablePseudoMagnify = value;
            }
        }

        public static bool EncoderUrl
        {
            get
            {
                return m_EncoderUrl;
            }
            set
            {
                m_EncoderUrl = value;
            }
        }

        private static string DefaultStorePath
        {
            get
            {
                // The data subfolder of the user config directory, the same path GetValue uses as
                // its default.
                string Path = System.IO.Path.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, "data");
                return Path;
            }
        }

        private static void EnsurePath(String path)
        {
            // Directory.CreateDirectory also creates any missing parent folders; the Exists check
            // only skips the call when the folder is already there.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        private static void OnLoaded(object sender, EventArgs e)
        {
            if(Loaded != null)
            {
                Loaded(sender, e);
            }
        }

        private static void OnPicInPicChanged(object sender, EventArgs e)
        {
            if(PicInPicChanged != null)
            {
                PicInPicChanged(sender, e);
            }
        }

        private static void OnSaved(object sender, EventArgs e)
        {
            if(Saved != null)
            {
                Saved(sender, e);
            }
        }

        private static string GetValue(string Name)
        {
            string DefaultValue = System.IO.Path.Combine(ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory, "data");
            return ModuleManager.Instance.Context.User.PropertyService.Get<string>(Name, DefaultValue);
        }
        private static void SaveValue<T>(string Name, T Value)
        {
            ModuleManager.Instance.Context.User.PropertyService.Set<T>(Name, Value);
        }

        /// <summary>
        /// Writes the default folder under all five path keys but leaves the in-memory fields
        /// unchanged. A later Save, such as at logout, writes the current fields back over these
        /// keys, so the defaults take effect only if Load reads them first, for example at the next
        /// login.
        /// </summary>
        public static void SaveDefaultPath()
        {
            string defaultPath= DefaultStorePath;
            SaveValue<string>("ManualPictureSavePath", defaultPath);
            SaveValue<string>("ManualRecordSavePath", defaultPath);
            SaveValue<string>("AlarmPictureSavePath", defaultPath);
            SaveValue<string>("AlarmRecordSavePath", defaultPath);
            SaveValue<string>("BidirectionalAudioPath", defaultPath);

            OnSaved(null, EventArgs.Empty);
        }

        public static void Save()
        {
            // Writes every value, changed or not. The last four go to the global PropertyService
            // and the rest to the user store, matching where Load reads them.
            SaveValue<string>("ManualPictureSavePath", m_ManualPictureSavePath);
            SaveValue<string>("ManualRecordSavePath", m_ManualRecordSavePath);
            SaveValue<string>("AlarmPictureSavePath", m_AlarmPictureSavePath);
            SaveValue<string>("AlarmRecordSavePath", m_AlarmRecordSavePath);
            SaveValue<bool>("ShowTooltipForm", m_ShowTooltipForm);
            SaveValue<string>("BidirectionalAudioPath", m_BidirectionalAudioPath);
            SaveValue<int>("CatchPictureTimerInterval", m_PictureTimerInterval);
            SaveValue<int>("FlipTime", m_FlipTime);
            SaveValue<int>("SerialPort", m_SerialPort);
            SaveValue<bool>("EnablePseudoMagnify", m_EnablePseudoMagnify);
            SaveValue<bool>("EncoderDeviceUrl", m_EncoderUrl);
            PropertyService.Set<int>("DivisionRecordSpace", m_DivisionRecordSpace);
            PropertyService.Set<int>("DivisionRecordTime", m_DivisionRecordTime);
            PropertyService.Set<bool>("RecordDivision", m_RecordDivision);
            PropertyService.Set<int>("ShortFileBackSeconds", m_PicInPicSeconds);
            OnSaved(null, EventArgs.Empty);
        }

        private static string TimeFormat
        {
            get
            {
                // Fourteen digits of date and time come from one clock read, then the milliseconds
                // from a second read, without padding. So 7 ms adds "7" and 70 ms adds "70", and
                // the result is 15 to 17 characters long.
                DateTime test = DateTime.Now;
                return test.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString();
            }
        }

        public static String GetPictureFullName(CameraDevice Camera,bool IsAlarm)
        {
            // Alarm pictures go to AlarmPictureSavePath and all others to ManualPictureSavePath.
            // Reading either property may create the folder or switch to the default.
            string fullPath = IsAlarm ? AlarmPictureSavePath : ManualPictureSavePath;
            string officeName = "";
            // Up to two office levels prefix the name, grandparent first and then parent, each
            // followed by a dot.
            if (Camera.ParentOffice != null)
            {
                if (Camera.ParentOffice.ParentOffice != null)
                {
                    officeName += Camera.ParentOffice.ParentOffice.Name + ".";
                }
                officeName += Camera.ParentOffice.Name + ".";
            }
            // Example: camera Cam1 under office B under office A, with an ID ending 123456, for an
            // alarm gives A.B.Cam1[123456]_AlarmPic_ followed by the timestamp and the extension.
            // An ID shorter than six characters makes Substring throw ArgumentOutOfRangeException.
            string fileName = officeName + Camera.Name + "[" + Camera.ID.Substring(Camera.ID.Length - 6) + "]" + (IsAlarm ? "_AlarmPic_" : "_HandPic_") + TimeFormat + m_Pictrue_Prefix;
            return Path.Combine(fullPath, fileName);
        }

        public static string GetRecordFullName(CameraDevice Camera, bool IsAlarm)
        {
            // Same naming as GetPictureFullName, but with the record folders, _AlarmVideo_ or
            // _HandVideo_, and a fixed .mpg extension.
            string fullPath = IsAlarm ? AlarmRecordSavePath : ManualRecordSavePath;
            string officeName = "";
            if (Camera.ParentOffice != null)
            {
                if (Camera.ParentOffice.ParentOffice != null)
                {
                    officeName += Camera.ParentOffice.ParentOffice.Name + ".";
                }
                officeName += Camera.ParentOffice.Name + ".";
            }
            string fileName = officeName + Camera.Name + "[" + Camera.ID.Substring(Camera.ID.Length - 6) + "]" + (IsAlarm ? "_AlarmVideo_" : "_HandVideo_") + TimeFormat + ".mpg";
            return Path.Combine(fullPath, fileName);
        }


        public static String GetPictureFullName(FileSaveInformation Information)
        {
            // Always the manual picture folder, whatever the store position is.
            string fullPath = ManualPictureSavePath;

            string s = Information.FileStartTime;
            string storeString="";
            string officeName = "";
            try
            {
                // OnStoreServer, which Storage equals, gives _ServerPic_, and every other value
                // gives _PUPic_. An empty or unparsable FileStartTime makes the next line throw;
                // the error is logged and the name is still built in finally.
                storeString = Information.StorePosition == FileStorePostion.OnStoreServer ? "_ServerPic_" : "_PUPic_";
                Convert.ToDateTime(Information.FileStartTime).ToString("yyyyMMddHHmmss");
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                CameraDevice Camera = Information.Camera;
                if (Camera.ParentOffice != null)
                {
                    if (Camera.ParentOffice.ParentOffice != null)
                    {
                        officeName += Camera.ParentOffice.ParentOffice.Name + ".";
                    }
                    officeName += Camera.ParentOffice.Name + ".";
                }
                // The timestamp is the current time from TimeFormat, and this assignment replaces
                // the FileStartTime value s held. A null Camera throws from this finally block,
                // and the exception propagates.
                s = officeName + Camera.Name + "[" + Camera.ID.Substring(Camera.ID.Length - 6) + "]" + storeString + TimeFormat + m_Pictrue_Prefix;
            }
            return Path.Combine(fullPath, s);
        }


        public static string GetRecordFullName(FileSaveInformation Information)
        {
            // Mirrors the picture overload, using the manual record folder, _ServerVideo_ or
            // _PUVideo_, and .mpg.
            string fullPath = ManualRecordSavePath;
            string s = Information.FileStartTime;
            string storeString="";
            string officeName = "";
            try
            {
                storeString = Information.StorePosition == FileStorePostion.OnStoreServer ? "_ServerVideo_" : "_PUVideo_";
                Convert.ToDateTime(Information.FileStartTime).ToString("yyyyMMddHHmmss");
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                CameraDevice Camera = Information.Camera;
                if (Camera.ParentOffice != null)
                {
                    if (Camera.ParentOffice.ParentOffice != null)
                    {
                        officeName += Camera.ParentOffice.ParentOffice.Name + ".";
                    }
                    officeName += Camera.ParentOffice.Name + ".";
                }
                s = officeName + Camera.Name + "[" + Camera.ID.Substring(Camera.ID.Length - 6) + "]" + storeString + TimeFormat + ".mpg";
            }

            return Path.Combine(fullPath, s);
        }
    }
}
