/*
 * Models one alarm raised on a device and holds the shared registry of fault types used to
 * interpret alarms. The static Faults collection is that registry: fillexistalarm swaps its
 * entries for built-in instances with the same ID, and GetFaultTypes and IsFaultTypeOf read
 * DeviceBindingAttribute from each entry's runtime type to tie fault types to device classes. Each
 * instance carries time, level, fault, state and device, turns a disconnect sub-type into display
 * text, and DoAffirm builds and sends an acknowledgement request from those fields.
 */
using System;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module 
{
    /// <summary>
    /// 报警类型
    /// </summary>
    public class Alarm
    {
        /// <summary>
        /// Shared by all callers; GetFaultTypes scans it as it stands at call time and
        /// fillexistalarm overwrites its slots in place.
        /// </summary>
        public static TORTAVIA.NetView.Module.Collection.IDNameCollection<FaultType> Faults = new TORTAVIA.NetView.Module.Collection.IDNameCollection<FaultType>();
       
        public static FaultType DisConnect;             //设备通讯中断
        public static FaultType CPUHigh;                //CPU超出阈值
        public static FaultType MemoryHigh;             //内存超出阈值
        public static FaultType NetReciveHigh;          //网络流量（接收）超出阈值
        public static FaultType NetSendHigh;            //网络流量（发送）超出阈值
        public static FaultType DIAlarm;                //开入量变化报警
        public static FaultType DiskFull;               //存储空间不足
        public static FaultType NoVideo;                //视频丢失
        public static FaultType MoveSense;              //移动侦测变化报警
        public static FaultType DiskNoFormat;           //磁盘无格式
        public static FaultType AIFault;                //AI异常
        public static FaultType ObjectRemoved;

        /// <summary>
        /// 故障类型是否为内置的默认类型（服务器没有返回故障类型）
        /// </summary>
        public static bool IsDefaultLoadType = true;

        /// <summary>
        /// 用内置的故障类型替换Faults中编号相同的服务器故障类型（名称用服务器的），
        /// 使设备绑定和上面的静态故障类型对服务器返回的类型同样有效。
        /// </summary>
        public static void fillexistalarm()
        {
            IDNameCollection<FaultType> builtIns = new AlarmsFilterLoginLoader().GetAllType();
            for (int i = 0; i < Faults.Count; i++)
            {
                // Looked up by the server entry's ID; when the lookup yields null the server entry
                // is kept unchanged.
                FaultType builtIn = builtIns[Faults[i].ID];
                if (builtIn != null && builtIn != Faults[i])
                {
                    // The built-in object takes over the server's Name and IncludeType, so the
                    // registry keeps server naming while the runtime type, which carries the
                    // binding attributes, becomes the built-in one.
                    builtIn.Name = Faults[i].Name;
                    builtIn.IncludeType = Faults[i].IncludeType;
                    // The server entry is disposed before its slot is overwritten; Count is
                    // unchanged, so the index loop still visits every original position.
                    Faults[i].Dispose();
                    Faults[i] = builtIn;
                }
            }
        }
        
        

        public static IDNameCollection<FaultType> GetFaultTypes<T>() where T : Device
        {
            return GetFaultTypes(typeof(T));
        }

        /// <summary>
        /// Returns a new collection of fault types whose own runtime type (attributes are not
        /// inherited here) has a binding naming the given type or one of its base classes. Example:
        /// a binding naming Device matches a query for any subclass of Device. Fault types without
        /// a binding are never returned.
        /// </summary>
        public static IDNameCollection<FaultType> GetFaultTypes(Type type)
        {
            IDNameCollection<FaultType> fts = new IDNameCollection<FaultType>();
            foreach (FaultType ft in Faults)
            {
                Object[] attrs = ft.GetType().GetCustomAttributes(typeof(DeviceBindingAttribute), false);
               
                foreach (DeviceBindingAttribute attr in attrs)
                {
                    if (attr.DeviceType == type ||
                        type.IsSubclassOf(attr.DeviceType))
                    {
                        fts.Add(ft);
                        // Stops at the first match, so a fault type with several matching bindings
                        // is added once.
                        break;
                    }
                }
            }
            return fts;
        }

        public static bool IsFaultTypeOf<T>(FaultType ft) where T : EncoderChildrenDevice
        {
            return IsFaultTypeOf(typeof(T), ft);
        }

        /// <summary>
        /// Matches in the opposite direction from GetFaultTypes: true when a binding names the
        /// given type or a subclass of it, so a base-class query matches faults bound to derived
        /// device types.
        /// </summary>
        public static bool IsFaultTypeOf(Type type,FaultType ft)
        {
            Object[] attrs = ft.GetType().GetCustomAttributes(typeof(DeviceBindingAttribute), false);
            foreach (DeviceBindingAttribute attr in attrs)
            {
                if (attr.DeviceType == type ||
                    attr.DeviceType.IsSubclassOf(type))
                {
                    return true;
                }
            }
            return false;

        }

        private bool m_IsAlarm;
        /// <summary>
        /// 是否是报警
        /// </summary>
        internal bool IsAlarm
        {
            get
            {
                return m_IsAlarm;
            }
            set
            {
                m_IsAlarm = value;
            }
        }

        private AlarmLevel m_Level = AlarmLevel.Low;
        /// <summary>
        /// 级别
        /// </summary>
        public AlarmLevel Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public DateTime DateTime;       
        public FaultType Fault;

        /// <summary>
        /// 告警清除的时间
        /// </summary>
        public DateTime CleanedDateTime;

        /// <summary>
        /// Starts with no detail, which GetSubAlarmDetailInfo turns into an empty string.
        /// </summary>
        private AlarmDisconnectDetail m_SubAlarmDetail = AlarmDisconnectDetail.NO_DETAIL_INFO;
        /// <summary>
        /// 断链告警的子类型
        /// </summary>
        public AlarmDisconnectDetail SubAlarmDetail
        {
            get { return m_SubAlarmDetail; }
            set { m_SubAlarmDetail = value; }
        }

        /// <summary>
        /// 断链子类型的说明；没有子类型时为空串
        /// </summary>
        public string GetSubAlarmDetailInfo()
        {
            // Five sub-types map to localized resource strings; the other enum values fall back to
            // their names from ToString.
            switch (m_SubAlarmDetail)
            {
                case AlarmDisconnectDetail.NO_DETAIL_INFO:
                case AlarmDisconnectDetail.Normal:
                    return "";
                case AlarmDisconnectDetail.PUPowerOff:
                    return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.PUPowerOff");
                case AlarmDisconnectDetail.PUDisconnect:
                    return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.PUDisconnect");
                case AlarmDisconnectDetail.SoftServerDisconnect:
                    return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.SoftServerDisconnect");
                case AlarmDisconnectDetail.ServerDeviceDisconnect:
                    return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.ServerDeviceDisconnect");
                case AlarmDisconnectDetail.NetworkDisconnect:
                    return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.NetworkDisconnect");
                default:
                    return m_SubAlarmDetail.ToString();
            }
        }

        /// <summary>
        /// As a struct, an unset State has both flags false, the same as AlarmState.NewAlarm.
        /// </summary>
        public AlarmState State;

        public Role AffirmedUser;
        public DateTime AffirmedDateTime;

        private Device m_Device;
        public Device Device
        {
            get
            {
                return m_Device;
            }
            internal set
            {
                m_Device = value;
            }
        }


        /// <summary>
        /// 执行报警确认
        /// </summary>
        public void DoAffirm()
        {
            // Sends the acknowledgement request and ignores the returned data set; State,
            // AffirmedUser and AffirmedDateTime are not changed here. Device and Fault must be
            // set, or the attribute reads throw.
            Proxy.ProtocolBuilder pb = new Proxy.ProtocolBuilder(51425);
            Proxy.ProtocolNode pn = pb.CreateNode("parameters");
            EncoderChildrenDevice ecd = Device as EncoderChildrenDevice;
            // Child devices are addressed by their parent encoder's ID with their port as channel;
            // any other device uses its own ID and channel 0.
            if (ecd != null)
            {
                pn.AddAttribute("device_id", ecd.EncoderDevice.ID);
                pn.AddAttribute("channel", ecd.Port);
            }
            else
            {
                pn.AddAttribute("device_id", this.Device.ID);
                pn.AddAttribute("channel", 0);
            }
            pn.AddAttribute("type", this.Fault.ID);
            // Parameterless ToString formats with the current culture, so the text sent depends on
            // the client's regional settings.
            pn.AddAttribute("time", this.DateTime.ToString());
            pn.AddAttribute("affirm_people_id", ModuleManager.Instance.Context.User.ID);
            pn.AddAttribute("affirm_people_name", ModuleManager.Instance.Context.User.Name);
            Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML());
        }

    }

}
