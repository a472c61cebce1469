/*
 * Holds the alarm box settings in static fields and moves them to and from the 声光告警箱 section of
 * ZXM10.INI, in the folder of the assembly. The static constructor loads the file immediately and
 * again on every login, so the fields are filled before any of them is first read.
 * SaveAlarmBoxParams writes back through the IniFile kept by the latest load. LightingType and
 * SoundType values are stored in the file as plain integers.
 */
using System.IO;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
    #region 声音配置类型
    /// <summary>
    /// 灯光类型枚举
    /// </summary>
    public enum LightingType
    {
        /// <summary>
        /// The file stores these numbers, so the values, including the gaps between them, must stay
        /// as they are for existing files to load the same way.
        /// </summary>
        AlwaysOn = 2,
        FlashQuickly = 4,
        FlashNormally = 5,
        FlashSlowly = 6,
        FlashVerySlowly = 7
    }

    /// <summary>
    /// 声音类型枚举
    /// </summary>
    public enum SoundType
    {
        /// <summary>
        /// Value 5 has no name here; a 5 in the file still loads as an unnamed SoundType.
        /// </summary>
        Silence = 0,
        PoliceWagon = 1,
        Ambulance = 2,
        ToyGun = 3,
        AirRaidAlarm = 4,
        Hooter = 6
    }

    /// <summary>
    /// 告警等级，用来调用dll函数，Common, Important, Urgent的取值不可更改。
    /// </summary>
    public enum AlarmLevelEx
    {
        Common = 0,
        Important = 1,
        Urgent = 2
    }

    /// <summary>
    /// 告警箱事件，用来作为调用dll函数的第一个参数，总共定义了4种。
    /// </summary>
    public enum DealEvent
    {
        EVENT_ALARM = 0,        // 告警
        EVENT_CLEAR = 1,        // 清除
        EVENT_CONFIRM = 2,      // 确认
        EVENT_INIT = 3          // 复位
    }
    #endregion

    #region 配置服务类
    /// <summary>
    /// 联动配置服务类
    /// </summary>
    public static class AlarmBoxLinkageNotifyConfigService
    {
        /// <summary>
        /// Created by InitAlarmBoxParams and reused by SaveAlarmBoxParams, so saving writes to the
        /// file of the most recent load.
        /// </summary>
        static IniFile ini;

        // 所连串口
        public static int SerialPort;

        // 告警通知灯光配置
        public static LightingType LightingType;

        // Ⅰ级(普通)告警通知声音配置
        public static SoundType SoundTypeForCommonAlarm;

        // Ⅱ级(重要)告警通知声音配置
        public static SoundType SoundTypeForImportantAlarm;

        // Ⅲ级(严重)告警通知声音配置
        public static SoundType SoundTypeForUrgentAlarm;

        // 告警箱声音停止条件
        public static IIDName SoundStopType;

        static AlarmBoxLinkageNotifyConfigService()
        {
            ModuleManager.Instance.Logined += Instance_Logined;
            // Called directly as well as on login, so the settings exist before any login event
            // has fired.
            Instance_Logined(null, System.EventArgs.Empty);
        }

        private static void Instance_Logined(object sender, System.EventArgs e)
        {
            InitAlarmBoxParams();
        }

        public static void InitAlarmBoxParams()
        {
            string filepath = FilePath;
            string finame = Path.Combine(filepath, "ZXM10.INI");
            ini = new IniFile(finame);
            string str;
            int num;

            // 所连串口
            str = ini.IniReadValue("声光告警箱", "所连串口").Trim();
            // A missing or blank key falls back to a default: port 1, AlwaysOn lighting and
            // Silence for each level. A non-numeric value makes Convert.ToInt32 throw
            // FormatException and ends the load at that key, leaving later fields at their earlier
            // values.
            if (str == string.Empty)
            {
                SerialPort = 1;
            }
            else
            {
                SerialPort = System.Convert.ToInt32(str);
            }

            // 告警通知灯光配置
            str = ini.IniReadValue("声光告警箱", "灯光频率").Trim();
            if (str == string.Empty)
            {
                LightingType = LightingType.AlwaysOn;
            }
            else
            {
                num = System.Convert.ToInt32(str);
                // Enum.ToObject does not check the number, so an undefined value such as 3 loads
                // as an unnamed LightingType and SaveAlarmBoxParams writes it back unchanged.
                LightingType = (LightingType)System.Enum.ToObject(typeof(LightingType), num);
            }

            // Ⅰ级(低)告警通知声音配置
            str = ini.IniReadValue("声光告警箱", "Level1").Trim();
            if (str == string.Empty)
            {
                SoundTypeForCommonAlarm = SoundType.Silence;
            }
            else
            {
                num = System.Convert.ToInt32(str);
                SoundTypeForCommonAlarm = (SoundType)System.Enum.ToObject(typeof(SoundType), num);
            }

            // Ⅱ级(中)告警通知声音配置
            str = ini.IniReadValue("声光告警箱", "Level2").Trim();
            if (str == string.Empty)
            {
                SoundTypeForImportantAlarm = SoundType.Silence;
            }
            else
            {
                num = System.Convert.ToInt32(str);
                SoundTypeForImportantAlarm = (SoundType)System.Enum.ToObject(typeof(SoundType), num);
            }

            // Ⅲ级(高)告警通知声音配置
            str = ini.IniReadValue("声光告警箱", "Level3").Trim();
            if (str == string.Empty)
            {
                SoundTypeForUrgentAlarm = SoundType.Silence;
            }
            else
            {
                num = System.Convert.ToInt32(str);
                SoundTypeForUrgentAlarm = (SoundType)System.Enum.ToObject(typeof(SoundType), num);
            }

            // 告警箱声音停止条件
            str = ini.IniReadValue("声光告警箱", "SoundStop").Trim();

            // The stop type is looked up by the string ID read from the file, or is the first
            // entry when the key is blank. When SoundStopConfig has no entries, an error is shown
            // and SoundStopType keeps its previous value.
            if (SoundStopConfig.AllConfigs.Count > 0)
            {
                if (str != string.Empty)
                {
                    SoundStopType = SoundStopConfig.GetInstanceByID(str);
                }
                else
                {
                    SoundStopType = SoundStopConfig.AllConfigs[0];
                }
            }
            else
            {
                MessageService.ShowError("告警箱声音停止配置加载失败!");
            }

            LoggingService.Debug("从磁盘加载告警箱声音配置.");
        }

        /// <summary>
        /// Relies on ini having been set, which holds because the static constructor runs
        /// InitAlarmBoxParams before any static member is used.
        /// </summary>
        public static void SaveAlarmBoxParams()
        {
            ini.IniWriteValue("声光告警箱", "所连串口", SerialPort.ToString());

            int num = (int)LightingType;
            ini.IniWriteValue("声光告警箱", "灯光频率", num.ToString());

            num = (int)SoundTypeForCommonAlarm;
            ini.IniWriteValue("声光告警箱", "Level1", num.ToString());

            num = (int)SoundTypeForImportantAlarm;
            ini.IniWriteValue("声光告警箱", "Level2", num.ToString());

            num = (int)SoundTypeForUrgentAlarm;
            ini.IniWriteValue("声光告警箱", "Level3", num.ToString());

            // The ID is parsed as an integer before writing, so it must be numeric. An ID such as
            // "01" is stored as "1".
            num = System.Convert.ToInt32(SoundStopType.ID);
            ini.IniWriteValue("声光告警箱", "SoundStop", num.ToString());
        }

        private static string FilePath
        {
            get
            {
                // Cuts the assembly name plus four characters, the length of an extension such as
                // ".dll", from the end of the path, leaving the folder with its trailing
                // separator. Example: "C:\Bin\Alarm.dll" with name "Alarm" loses 5 + 4 = 9
                // characters and gives "C:\Bin\".
                string exeLocation = System.Reflection.Assembly.GetCallingAssembly().Location;
                string name = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
                string str = exeLocation.Substring(0, exeLocation.Length - name.Length - 4);

                return str;
            }
        }
    }
    #endregion
}
