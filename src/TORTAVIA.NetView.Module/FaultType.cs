/*
 * Defines fault types whose display names can follow the interface language, and an attribute that
 * ties a fault type class to device classes. Also defines the alarm level and disconnect detail
 * enums. A built-in fault type stores a resource key and rereads its name whenever ResourceService
 * raises LanguageChanged. This stops once Name is set directly or the instance is disposed.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 故障（告警）类型。内置的各类故障类型由子类表示，子类上的DeviceBinding说明它属于哪类设备。
    /// </summary>
    public class FaultType : IIDName, IDisposable
    {
        /// <summary>
        /// 故障级别
        /// </summary>
        public enum Level
        {
            /// <summary>
            /// Uses the same numbers as AlarmLevel Low, Middle and High.
            /// </summary>
            Low = 1,
            Middle = 2,
            High = 3
        }

        private string m_ID = string.Empty;
        private string m_Name = string.Empty;
        private string m_IncludeType = string.Empty;
        private string m_NameKey;

        public FaultType()
        {
            // Every instance subscribes to the static LanguageChanged event, which keeps the
            // instance referenced and receiving calls until Dispose unsubscribes it.
            ResourceService.LanguageChanged += ResourceService_LanguageChanged;
        }

        /// <summary>
        /// 内置故障类型：名称取自资源TORTAVIA.NetView.Zxvnms.Alarm.FaultType.[nameKey]
        /// </summary>
        protected FaultType(string id, string nameKey) : this()
        {
            m_ID = id;
            // For example, nameKey "X" gives the key TORTAVIA.NetView.Zxvnms.Alarm.FaultType.X,
            // and its text is read at once.
            m_NameKey = "TORTAVIA.NetView.Zxvnms.Alarm.FaultType." + nameKey;
            m_Name = ResourceService.GetString(m_NameKey);
        }

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// 名称。设置的名称（如服务器110061返回的名称）不再随界面语言改变。
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; m_NameKey = null; }
        }

        /// <summary>
        /// 上级参数（110061的up_param）
        /// </summary>
        public string IncludeType
        {
            get { return m_IncludeType; }
            set { m_IncludeType = value; }
        }

        /// <summary>
        /// 界面语言改变时重新读取内置名称
        /// </summary>
        protected virtual void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // A null key means the name was set directly or never came from resources, so the name
            // is left as it is.
            if (m_NameKey != null)
            {
                m_Name = ResourceService.GetString(m_NameKey);
            }
        }

        public void Dispose()
        {
            ResourceService.LanguageChanged -= ResourceService_LanguageChanged;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>
    /// 说明故障类型所属的设备类型（及其子类）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DeviceBindingAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple lets one fault type name several device types. Inherited is false, so a
        /// subclass of a fault type does not carry its parent's bindings.
        /// </summary>
        private Type m_DeviceType;

        public DeviceBindingAttribute(Type deviceType)
        {
            m_DeviceType = deviceType;
        }

        public Type DeviceType
        {
            get { return m_DeviceType; }
        }
    }

    /// <summary>
    /// 告警级别，数值即协议中的级别
    /// </summary>
    public enum AlarmLevel
    {
        Low = 1,
        Middle = 2,
        High = 3,
        /// <summary>
        /// These three are aliases with the same numbers as Low, Middle and High, so they compare
        /// equal to them.
        /// </summary>
        Common = Low,
        Important = Middle,
        Urgent = High
    }

    /// <summary>
    /// 断链告警的子类型（detail_flag / detail_type）
    /// </summary>
    public enum AlarmDisconnectDetail
    {
        /// <summary>没有子类型信息</summary>
        NO_DETAIL_INFO = -1,
        /// <summary>无断链</summary>
        Normal = 0,
        /// <summary>终端离线-PU掉电</summary>
        PUPowerOff = 1,
        /// <summary>终端离线-PU离线</summary>
        PUDisconnect = 2,
        /// <summary>前置服务器组成员离线</summary>
        SoftServerDisconnect = 3,
        /// <summary>同一服务器组请求服务器离线</summary>
        ServerDeviceDisconnect = 4,
        /// <summary>网络断链</summary>
        NetworkDisconnect = 5
    }
}
