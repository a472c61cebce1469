/*
 * Represents an encoder: it loads encoder fields on top of CoderDevice, saves and deletes itself
 * through DataService.Proxy requests, and links to a DispatchServer the same way its base links an
 * InputServer. The nested EncoderDeviceType keeps a lazily loaded, process-wide list of encoder
 * types that the loader uses to resolve device_type. State polling is static and shared:
 * StartWatch adds the device to one list and enables one System.Timers.Timer. Each tick sends an
 * asynchronous state request per listed device, and the completion handler fills that device's
 * Watcher and raises StateChanged. StopWatch removes the device and disables the timer once the
 * list is empty, and Delete refuses while the device is watched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.Module.Collection;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.IO;
using TORTAVIA.NetView.Module.UtilityHelper;
using System.Windows.Forms;

namespace TORTAVIA.NetView.Module.Entity
{
   [PropertyBag("/PropertyBags/EncoderDevice")]
   [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.EncoderDeviceEditForm")]
   [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.EncoderDeviceUIInfo")]
   public class EncoderDevice : CoderDevice, IStateWatcher, IPingable, IAlarmSynchronization
    {
        #region 编码器(EncoderDevice)子设备的类型
        /// <summary>
        /// 编码器(EncoderDevice)的类型信息
        /// </summary>
        public class EncoderDeviceType : IIDName
        {

            /// <summary>
            /// 节点类型
            /// </summary>
            public static EncoderDeviceType Encoder5000SDK;
            /// <summary>
            /// Null until EncoderDeviceTypes is first read, and again after ClearData or a failed
            /// load.
            /// </summary>
            private static IDNameCollection<EncoderDeviceType> m_EncoderDeviceTypes;

            /// <summary>
            /// 从数据库中自动加载的"编码器(Encoder)的类型信息"(EncoderDeviceType)。
            /// </summary>
            public static IDNameCollection<EncoderDeviceType> EncoderDeviceTypes
            {
                get
                {
                    // The collection is assigned before the query runs. If the query throws, it is
                    // set back to null so the next read queries again.
                    if (m_EncoderDeviceTypes == null)
                    {
                        m_EncoderDeviceTypes = new IDNameCollection<EncoderDeviceType>();
                        try
                        {
                            ProtocolBuilder builder = new ProtocolBuilder(50343);
                            ProtocolNode parameters = builder.CreateNode("IE_D_TYPE_QUERY");
                            DataSet dataSet = null;
                            dataSet = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                            if (dataSet != null)
                            {
                                DataTable deviceType = dataSet.Tables["IE_D_TYPE_QUERY_RES"];
                                if (deviceType != null)
                                {
                                    foreach (DataRow row in deviceType.Rows)
                                    {
                                        // Only rows whose device_kind text is "2" or "0" become
                                        // encoder types. The downloadurl column is optional, so a
                                        // type keeps an empty Url when the response lacks it.
                                        if (row["device_kind"].ToString() == "2" || row["device_kind"].ToString() == "0")
                                        {
                                            EncoderDeviceType dev = new EncoderDeviceType();
                                            dev.ID = row["device_type"].ToString();
                                            dev.Name = row["type_name"].ToString();
                                            if (deviceType.Columns["downloadurl"] != null)
                                            {
                                                dev.m_Url = row["downloadurl"].ToString();
                                            }
                                            m_EncoderDeviceTypes.Add(dev);
                                            // The type with ID "8195" is also published through
                                            // the static Encoder5000SDK field.
                                            if (dev.ID == "8195")
                                            {
                                                Encoder5000SDK = dev;
                                            }
                            
                                        }

                                        
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The original exception is only logged; callers receive a new
                            // Exception carrying just the fixed message.
                            LoggingService.Error("编码器类型查询协议不通50343" + e.ToString());
                            m_EncoderDeviceTypes = null;
                            throw new Exception("编码器类型查询协议不通50343");
                        }
                    }
                    return m_EncoderDeviceTypes;
                }
            }

            /// <summary>
            /// 清除数据
            /// </summary>
            public static void ClearData()
            {
                // The next read of EncoderDeviceTypes queries again. Encoder5000SDK is not reset,
                // so it keeps the instance from the earlier load until a reload replaces it.
                m_EncoderDeviceTypes = null;
            }

            private string m_ID;
            /// <summary>
            /// 编码器(Encoder)类型的ID
            /// </summary>
            public string ID
            {
                get { return m_ID; }
                // Trims the value, so assigning null throws NullReferenceException; Name behaves
                // the same way.
                internal set { m_ID = value.Trim(); }
            }

            private string m_Name;

            /// <summary>
            /// 编码器(Encoder)类型的名称
            /// </summary>
            public string Name
            {
                get { return m_Name; }
                internal set { m_Name = value.Trim(); }
            }
            private string m_Url = "";
            /// <summary>
            /// 连接地址
            /// </summary>
            public string Url
            {
                get { return m_Url; }
                set { m_Url = value; }
            }

           
        }
        #endregion

        /// <summary>
        /// 新增的标准编码器的类型依据
        /// </summary>
        private static readonly int StandardEncoderDeviceTypeNO = 8449;

        public EncoderDevice()
        {
            // 编码器默认为已入网状态
            DeviceKind = 2;
            // InternalGetConnectionState reports Offline for m_DBState "2", so a newly built
            // device reads as offline until m_DBState changes.
            m_DBState = "2";
        }

        public EncoderDeviceType DeviceType
        {
            get
            {
                return m_DeviceType;
            }
            set
            {
                
                // IsDirty is set only on a real change, but the rule check runs on every
                // assignment, so assigning null again keeps the "DeviceType" rule broken.
                if (m_DeviceType != value)
                {
                    IsDirty = true;
                }
                RuleBroken("DeviceType", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.DeviceTypeNull"));
                m_DeviceType = value;
                
            }
        }
        private EncoderDeviceType m_DeviceType;

        public bool ShenYan
        {
            get { return m_IsShenYan; }
            set { m_IsShenYan = value; }
        }
        private bool m_IsShenYan = false;

        public int InportCount
        {
            get { return m_InportCount; }
            set { m_InportCount = value; }
        }
        private int m_InportCount;

        internal string DispatchServerID
        {
            get { return m_DispatchServerID; }
            set { m_DispatchServerID = value; }
        }
        private string m_DispatchServerID;

        public DispatchServer DispatchServer
        {
            get
            {
                // Unlike InputServer, every read calls Refresh first. The result is then the
                // parent of the first DispachRelation, or null when there is none or that parent
                // is not a DispatchServer.
                Refresh();

                DispachRelation dispatch = this.Parents.First<DispachRelation>();

                if (dispatch != null)
                {
                    return dispatch.ParentDevice as DispatchServer;
                }

                return null;
            }
            set
            {
                // Same relation handling as CoderDevice.InputServer: null removes the link and
                // breaks the "DispatchServer" rule, and a different server replaces the link and
                // clears the rule. The server already linked changes nothing.
                string errMsg = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.DispatchServerNull");

                if (value == null)
                {
                    DispachRelation currtenDispatch = this.Parents.First<DispachRelation>();

                    if (currtenDispatch != null)
                    {
                        currtenDispatch.Remove();                       
                    }
                    this.RuleBroken("DispatchServer", true, errMsg);
                }
                else
                {
                    DispachRelation currtenDispatch = this.Parents.First<DispachRelation>();
                    if (currtenDispatch != null)
                    {
                        if (currtenDispatch.ParentDevice != value)
                        {
                            currtenDispatch.Remove();
                            new DispachRelation(value, this);
                            this.RuleBroken("DispatchServer", false, errMsg);
                        }
                    }
                    else
                    {
                        new DispachRelation(value, this);
                        this.RuleBroken("DispatchServer", false, errMsg);
                    }
                }
            }
        }

        public bool IsStandard
        {
            get
            {
                // Compares the numeric type ID with StandardEncoderDeviceTypeNO: "8449" or "9000"
                // gives true, and "8195" gives false. A non-numeric ID or a null DeviceType makes
                // the conversion or access throw, which the catch turns into false.
                try
                {
                    int typeId = Convert.ToInt32(this.DeviceType.ID);
                    return typeId >= EncoderDevice.StandardEncoderDeviceTypeNO;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 清空设备的单向密码
        /// </summary>
        public void ClearPassword()
        {
            // Only saved devices can have their password cleared. The request carries the device
            // ID, and its response is ignored.
            if (this.IsNew)
            {
                throw new TORTAVIAException("尚未保存的PU不能被清空密码.");
            }

            ProtocolBuilder builder = new ProtocolBuilder(50205);
            ProtocolNode parameters = builder.CreateNode("parameter");
            parameters.AddAttribute("encoderId", this.ID);
            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }

        /// <summary>
        /// 重启设备
        /// </summary>
        public void Restart()
        {
            // The sub_type and port values are fixed, and the response is not read, so only an
            // exception from the proxy call signals failure.
            ProtocolBuilder builder = new ProtocolBuilder(50811);
            ProtocolNode parameters = builder.CreateNode("IE_ENCODER_SET");
            parameters.AddAttribute("sub_type", 50829);
            parameters.AddAttribute("encoder_id", this.ID);
            parameters.AddAttribute("port", 0);
            DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }


        #region 属性加载函数

        protected override System.Data.DataRow InternalInitProperties()
        {
            DataRow row = base.InternalInitProperties();

            //DeviceType
            string deviceType = row["device_type"].ToString().Trim();
            // Reading EncoderDeviceTypes here triggers the one-time type query, which throws if
            // the query fails. If the lookup yields null for an unknown ID, the DeviceType setter
            // marks the rule broken.
            this.DeviceType = EncoderDeviceType.EncoderDeviceTypes[deviceType];


            // The column is optional, and the value is false when it is absent. When present, only
            // the text "0" gives false; any other value, including a database null whose text is
            // empty, gives true.
            if (row.Table.Columns["is_shenyan"] != null)
            {
                m_IsShenYan = (row["is_shenyan"] == null ? 0 : (row["is_shenyan"].ToString() == "0" ? 0 : 1)) == 0 ? false : true;
            }
            else
            {
                m_IsShenYan = false;
            }

            this.InportCount = Convert.ToInt32(row["inport_num"].ToString());

            //Mac
            this.MacAddress = row["mac_addr"].ToString();   

            // Resolved like connect_server_id in CoderDevice: the ID is trimmed and looked up
            // among module items, assigned devices and ghost devices. When nothing matches, a
            // refreshed ghost DispatchServer is registered with the user.
            DispatchServerID = row["dispatch_server_id"].ToString().Trim();

            if (!string.IsNullOrEmpty(DispatchServerID))
            {
                IDNameCollection<DispatchServer> dispatchServers = ModuleManager.Instance.GetAllItems<DispatchServer>();

                dispatchServers.AppendFrom(ModuleManager.Instance.Context.User.AssignedDevices.GetItems<DispatchServer>());
                dispatchServers.AppendFrom(ModuleManager.Instance.Context.User.GhostDevices.GetItems<DispatchServer>());

                DispatchServer dispatchServer = dispatchServers[DispatchServerID];
                if (dispatchServer == null)
                {
                    DispatchServer newDispatchServer = new DispatchServer();
                    newDispatchServer.ID = DispatchServerID;
                    newDispatchServer.Refresh();
                    ModuleManager.Instance.Context.User.GhostDevices.Add(newDispatchServer);
                    this.DispatchServer = newDispatchServer;
                }
                else
                {
                    this.DispatchServer = dispatchServer;
                }
            }

            return row;
        }

        #endregion

        #region "需重载的方法"
        public override string Description
        {
            get
            {
                // A null type gives an empty string; otherwise the type name is followed by the IP
                // in brackets, so type "T" and IP "a" give "T [a]". A null IP triggers one Refresh
                // first. Written values go to base.Description, which this getter never returns.
                if (DeviceType != null)
                {
                    if (this.IP == null)
                    {
                        Refresh();
                    }
                    return DeviceType.Name + " [" + IP + "]";
                }

                return String.Empty;
            }
            set
            {
                base.Description = value;
            }
        }

        protected internal override string InternalSave()
        {
            // Sends the full record and returns device_id from the first response row, or the
            // current ID when the DataSet or table is missing. DeviceType and Manufacture must be
            // set, since their IDs are read without a null check.
            ProtocolBuilder builder = new ProtocolBuilder(50325);

            ProtocolNode parameters = builder.CreateNode("IE_D_ENCODER_DEVICE_SAVE");
            parameters.AddAttribute("device_id", this.ID);
            parameters.AddAttribute("device_name", this.Name);

            // Falls back to the stored ParentOfficeID when no office object is attached.
            if (ParentOffice == null)
            {
                parameters.AddAttribute("office_id", this.ParentOfficeID);
            }
            else
            {
                parameters.AddAttribute("office_id", ParentOffice.ID);
            }

            parameters.AddAttribute("device_kind", DeviceKind);
            parameters.AddAttribute("device_type", this.DeviceType.ID);
            parameters.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            parameters.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            parameters.AddAttribute("device_model", this.DeviceModel);
            parameters.AddAttribute("manufacture_id", this.Manufacture.ID);
            parameters.AddAttribute("purchase_time", PurchaseTime.ToString("yyyy-MM-dd"));
            parameters.AddAttribute("use_time", UseTime.ToString("yyyy-MM-dd"));
            parameters.AddAttribute("use_years", this.UseYears);
            parameters.AddAttribute("install_site", this.InstallSite);
            parameters.AddAttribute("device_principal", this.Principal);
            parameters.AddAttribute("principal_tel", this.PrincipalPhone);
            parameters.AddAttribute("principal_email", this.PrincipalEmail);
            parameters.AddAttribute("x", this.Location.X);
            parameters.AddAttribute("y", this.Location.Y);
            parameters.AddAttribute("ip_address", this.IP);
            parameters.AddAttribute("listen_port", this.ListenPort);
            parameters.AddAttribute("inport_num", this.InportCount);
            // Reading OutportCount calls Refresh, and each read of DispatchServer below does too.
            parameters.AddAttribute("outport_num", this.OutportCount);
            parameters.AddAttribute("pswd", this.PassWord);
            parameters.AddAttribute("device_user_name", this.User);
            parameters.AddAttribute("multicast_addr", "");
            parameters.AddAttribute("is_shenyan", m_IsShenYan ? 1 : 0);

            // Without a relation, the ID kept at load time is sent, so it is written back even
            // when it never resolved to a server.
            if (InputServer == null)
            {
                parameters.AddAttribute("connect_server_id", this.InputServerID);
            }
            else
            {
                parameters.AddAttribute("connect_server_id", InputServer.ID);
            }
            
            parameters.AddAttribute("di_num", this.DICount);
            parameters.AddAttribute("do_num", this.DOCount);
            parameters.AddAttribute("web_page", this.WebPage);
            parameters.AddAttribute("mac_addr", this.MacAddress);

            if (this.DispatchServer == null)
            {
                parameters.AddAttribute("dispatch_server_id", this.DispatchServerID);
            }
            else
            {
                parameters.AddAttribute("dispatch_server_id", this.DispatchServer.ID);
            }
            
            DataSet ds = null;
            ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (ds != null)
            {
                DataTable table = ds.Tables["IE_D_ENCODER_DEVICE_SAVE_RES"];
                if (table != null)
                {
                    return table.Rows[0]["device_id"].ToString();
                }
            }
            return this.ID;
        }

        protected internal override void InternalDelete()
        {
            // Children are copied into a separate list first, because deleting a child can change
            // Children while it is being enumerated. Each child is deleted before the encoder's
            // own delete request, and base.InternalDelete runs last.
            IList<EncoderChildrenDevice> children = new List<EncoderChildrenDevice>();

            foreach (IDeviceRelation childHost in this.Children)
            {
                EncoderChildrenDevice child = childHost.ChildDevice as EncoderChildrenDevice;

                if (child != null)
                {
                    children.Add(child);
                }
            }

            foreach (EncoderChildrenDevice child in children)
            {
                child.Delete();
            }

            ProtocolBuilder builder = new ProtocolBuilder("50327");
            ProtocolNode parameters = builder.CreateNode("IE_D_ENCODER_DEVICE_DELETE");
            parameters.AddAttribute("device_id", this.ID);
            DataService.Proxy.ProcessToDataSet(builder.GetXML());
            base.InternalDelete();
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        public override int Delete()
        {
            // A watched device cannot be deleted; StopWatch must run first.
            if (this.IsWatching)
            {
                throw new TORTAVIAException("正在被监控的设备不能被删除.");
            }

            return base.Delete();
        }
        #endregion

        public EncoderDeviceStateWatcher Watcher
        {
            get
            {
                // Created on first read and kept for the device's lifetime; the polling completion
                // handler writes results into it.
                if (m_Watcher == null)
                {
                    m_Watcher = new EncoderDeviceStateWatcher();
                }
                return m_Watcher;
            }
        }
        private EncoderDeviceStateWatcher m_Watcher;

        #region 实现定时监控设备的状态属性

        #region 因为在Watcher中不能保存对象,所以把Timer放到EncoderDevice中,这样如果修改了Name,在Watcher中将无法查找到设备

        /// <summary>
        /// 定时监控设备状态的定时器
        /// </summary>
        internal static System.Timers.Timer WatchTimer
        {
            get { return m_WatchTimer; }
            set { m_WatchTimer = value; }
        }
        /// <summary>
        /// One timer is shared by all encoder devices. It is created on the first StartWatch and
        /// kept afterwards; it is only disabled when no device is watched.
        /// </summary>
        private static System.Timers.Timer m_WatchTimer;

        /// <summary>
        /// 监控中的编码器
        /// </summary>
        private static IList<EncoderDevice> WatchEncoderDevices
        {
            get
            {
                if (m_WatchEncoderDevices == null)
                {
                    m_WatchEncoderDevices = new List<EncoderDevice>();
                }
                return m_WatchEncoderDevices;
            }
        }
        /// <summary>
        /// Shared list of devices polled on each tick; StartWatch adds to it and StopWatch removes
        /// from it.
        /// </summary>
        private static IList<EncoderDevice> m_WatchEncoderDevices;
        
        #endregion

        /// <summary>
        /// 异步获取编码器设备状态完成的处理函数
        /// </summary>
        static void Proxy_AsyncProcessCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            // Results are applied under a lock on ModuleManager.Instance, serializing them with
            // other code that locks the same object. UserState is cast back to EncoderDevice, and
            // results whose cast fails are ignored. On error, the watcher shows a false state with
            // the error text; either way the time is stamped and StateChanged raised.
            lock (ModuleManager.Instance)
            {
                EncoderDevice d = e.UserState as EncoderDevice;
                if (d != null)
                {
                    if (e.Error == null)
                    {
                        d.Watcher.FillData(e.Protocol);
                    }
                    else
                    {
                        d.Watcher.EncoderDeviceState = false;
                        d.Watcher.Description = e.Error.Message;
                    }
                    d.Watcher.DateTime = System.DateTime.Now;
                    d.OnStateChanged();
                    LoggingService.Debug("编码器:" + d.Name + ",Handler:" + e.Handler.ToString());
                }
            }
        }

        /// <summary>
        /// 定时监控设备状态
        /// </summary>
        private static void WatchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            // Each listed device gets its own asynchronous request built from a fixed state-query
            // message, passing the device ID and the device itself. A send failure for one device
            // is logged and the loop moves on. StartWatch also calls this method directly with
            // null arguments, which it does not read.
            foreach (EncoderDevice device in WatchEncoderDevices)
            {
                try
                {
                    string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Message version=\"1.0\"><Header Message_Type=\"GetPuState\" Session_ID=\"\" Sequence_Number=\"\" /><parameters></parameters></Message>";
                    DataService.Proxy.AsyncProcess(device.ID, xml, device, new EventHandler<AsyncProcessCompletedEventArgs>(Proxy_AsyncProcessCompleted));
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }

            }
        }

        /// <summary>
        /// 设备是否正在被监控
        /// </summary>
        public bool IsWatching
        {
            get
            {
                // A device in the list still counts as not watched while the timer is missing or
                // disabled.
                if (WatchTimer == null || WatchTimer.Enabled == false)
                {
                    return false;
                }

                if (WatchEncoderDevices.Contains(this))
                {
                    return true;
                }

                return false;
            }
        }

        public void StartWatch()
        {
            if (this.IsWatching == false)
            {

                if (WatchTimer == null)
                {
                    // The interval comes from the "EncoderDevice.WatchTimer.Interval" property,
                    // 5000 ms by default, and is read only when the timer is first created.
                    double interval = PropertyService.Get<double>("EncoderDevice.WatchTimer.Interval", 5000);
                    WatchTimer = new System.Timers.Timer(interval);
                    WatchTimer.Elapsed += new ElapsedEventHandler(WatchTimer_Elapsed);
                    
                }

                if (WatchEncoderDevices.Contains(this) == false)
                {
                    WatchEncoderDevices.Add(this);
                }

                // When the timer was off, it is enabled and polled at once, so states appear
                // without waiting a full interval. If the timer was already running, this device
                // is first polled on the next tick.
                if (WatchTimer.Enabled == false)
                {
                    WatchTimer.Enabled = true;

                    WatchTimer_Elapsed(null, null);
                }

                // The handler is copied to a local first so an unsubscribe between the null check
                // and the call cannot leave it null.
                EventHandler<EventArgs> StartWatchedEvent = StartWatched;
                if (StartWatchedEvent != null)
                {
                    StartWatchedEvent(this, EventArgs.Empty);
                }
            }
        }

        public void StopWatch()
        {
            if (this.IsWatching)
            {
                WatchEncoderDevices.Remove(this);

                // The last device to stop disables the shared timer, which stays allocated for the
                // next StartWatch.
                if (WatchEncoderDevices.Count == 0)
                {
                    WatchTimer.Enabled = false;
                }

                EventHandler<EventArgs> StopWatchedEvent = StopWatched;
                if (StopWatchedEvent != null)
                {
                    StopWatchedEvent(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region IStateWatcher 成员

        public event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// Raised by the polling completion handler after each result is applied.
        /// </summary>
        protected internal void OnStateChanged()
        {
            EventHandler<EventArgs> StateChangedEvent = StateChanged;

            if (StateChangedEvent != null)
            {
                StateChangedEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        public event EventHandler<EventArgs> StartWatched;

        public event EventHandler<EventArgs> StopWatched;

        #region 子设备管理
        /// <summary>
        /// 创建新的编码器设备的子设备
        /// </summary>
        public T CreateEncoderChildrenDevice<T>()
            where T:EncoderChildrenDevice
        {
            // The child is created through ParentOffice, so a device without an office throws. The
            // new child is linked to this encoder before it is returned.
            EncoderChildrenDevice child = ParentOffice.Create(typeof(T)) as EncoderChildrenDevice;
            child.EncoderDevice = this;
            return child as T;
        }

        /// <summary>
        /// 监测当前设备是否连通
        /// </summary>
        public void Ping()
        {
            PingService.Ping(this);
        }

        public T GetEncoderChildrenDevice<T>(Int32 port) where T : EncoderChildrenDevice
        {
            // Linear search of this device's sub-devices of type T; returns the first whose Port
            // matches, or null.
            IDNameCollection<T> devices = this.GetSubDevices<T>();

            foreach (T device in devices)
            {
                if (device.Port == port)
                {
                    return device;
                }
            }
            return null;
        }

        public T GetEncoderChildrenDevice<T>(String port) where T : EncoderChildrenDevice
        {
            // Convert.ToInt32 throws FormatException for non-numeric text and turns a null string
            // into 0, so null looks up port 0.
            Int32 p = Convert.ToInt32(port);
            return GetEncoderChildrenDevice<T>(p);
        }
        #endregion

        /// <summary>
        /// 告警同步
        /// </summary>
        public void Synchronization(AlarmSynchronizationCallBack callback)
        {
            SynchronizationHelper.DoSynchronization(this, callback);
        }

        protected override ConnectionState InternalGetConnectionState()
        {
            // Only m_DBState "2" counts as offline; any other value, including null, reports
            // Online.
            if (m_DBState == "2")
            {
                return ConnectionState.Offline;
            }

            return ConnectionState.Online;
            
        }

        protected override void InternalMoveToOffice(Office o)
        {
            // Only children in the same office as this encoder follow it, and children in other
            // offices stay. The base move runs afterwards, so the comparison uses the old office.
            IDNameCollection<EncoderChildrenDevice> children = this.GetSubDevices<EncoderChildrenDevice>();

            foreach (EncoderChildrenDevice child in children)
            {
                if (child.ParentOffice == this.ParentOffice)
                {
                    child.MoveToOffice(o);
                }
            }

            base.InternalMoveToOffice(o);
        }
    }
}
