/*
 * Gathers the text used by the alarm box linkage. Each property looks up its resource key through
 * ResourceService on every read, so the value follows whatever resources are loaded at that
 * moment. AlarmBoxLinkageNotify is different: it is a plain string field that serves as the
 * notifier's identifier. The properties fall into groups: the notifier's name and description, the
 * initialisation result messages, the lighting and sound choices, and the labels of the
 * configuration form.
 */
using System.Text;
using ICSharpCode.Core;

namespace AlarmBoxLinkageNotify
{
    /// <summary>
    /// AlarmBox声音联动的字符串资源类
    /// </summary>
    public static class AlarmBoxLinkageNotifyString
    {
        /// <summary>
        /// 联动通知类型名称
        /// </summary>
        public static string AlarmBoxLinkageNotifyName
        {
            // Uses the same key as AlarmBoxConfigSetting.Title, so the settings page and the
            // notifier share one name.
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmBoxLinkageConfig"); }
        }

        /// <summary>
        /// 联动通知类型唯一标识
        /// </summary>
        public static string AlarmBoxLinkageNotify = "AlarmBoxLinkageNotify";

        /// <summary>
        /// 联动通知类型描述
        /// </summary>
        public static string AlarmBoxLinkageNotifyDescription
        {
            // Returned by AlarmBoxLinkageNotify.ToString, so anything that displays the notifier
            // through ToString shows this text.
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmBoxLinkageNotifyDescription"); }
        }

        /// <summary>
        /// DLL初始化成功
        /// </summary>
        public static string InitSuccessfully
        {
            // Looked up fresh on each read like the rest; InitSuccessfully, InitTitle and
            // InitUnsuccessfully are the three texts for the outcome of starting the native
            // module.
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.InitSuccessfully"); }
        }

        /// <summary>
        /// DLL初始化失败窗口标题
        /// </summary>
        public static string InitTitle
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.InitTitle"); }
        }

        /// <summary>
        /// DLL初始化失败
        /// </summary>
        public static string InitUnsuccessfully
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.InitUnsuccessfully"); }
        }

        // ↓↓↓↓枚举数量或者说明不能改变，必须和dll函数对应↓↓↓↓↓

        public static string AlwaysOn
        {
            // The lighting entries mirror the LightingType members by name, AlwaysOn through
            // FlashVerySlowly, so adding a member there needs a matching entry here.
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlwaysOn"); }
        }

        public static string FlashQuickly
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.FlashQuickly"); }
        }

        public static string FlashNormally
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.FlashNormally"); }
        }

        public static string FlashSlowly
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.FlashSlowly"); }
        }

        public static string FlashVerySlowly
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.FlashVerySlowly"); }
        }

        /// <summary>
        /// The sound entries mirror the SoundType members by name, Silence through Hooter, in the
        /// same order as the enum.
        /// </summary>
        public static string Silence
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.Silence"); }
        }

        public static string PoliceWagon
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.PoliceWagon"); }
        }

        public static string Ambulance
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.Ambulance"); }
        }

        public static string ToyGun
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.ToyGun"); }
        }

        public static string AirRaidAlarm
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AirRaidAlarm"); }
        }

        public static string Hooter
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.Hooter"); }
        }

        // ↑↑↑↑枚举数量或者说明不能改变，必须和dll函数对应↑↑↑↑↑

        //告警级别
        public static string AlarmLevel
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmLevel"); }
        }

        //告警声音
        public static string AlarmSound
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.AlarmSound"); }
        }

        //Ⅰ级(普通)
        public static string Common
        {
            // The three level names come from the general alarm keys Low, Middle and High rather
            // than from the AlarmBox key set.
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Low"); }
        }

        //Ⅱ级(重要)
        public static string Important
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Middle"); }
        }

        //Ⅲ级(紧急)
        public static string Urgent
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.High"); }
        }

        //声音类型
        public static string SoundType
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.SoundType"); }
        }

        //基本信息
        public static string BasicInfo
        {
            // The remaining properties are labels for the configuration form, each fetched from
            // its own AlarmBox key.
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.BasicInfo"); }
        }

        //所连串口
        public static string SerialPort
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.SerialPort"); }
        }

        //灯光类型
        public static string LightingType
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.LightingType"); }
        }

        //测试
        public static string Test
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.AlarmBox.Test"); }
        }

    }
}
