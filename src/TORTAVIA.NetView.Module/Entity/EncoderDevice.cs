/*
 * Represents an encoder device. It loads its fields from a data row, saves and deletes itself
 * through numbered proxy protocol requests, and reaches its dispatch server through a
 * DispachRelation in its Parents. State watching is shared by all encoders: one static timer and
 * one static list of watched encoders. On each tick the timer sends an asynchronous state query
 * for every encoder in the list, and the completion callback fills that encoder's Watcher and
 * raises StateChanged. The nested EncoderDeviceType keeps a catalog of types, either loaded once
 * from the server or supplied as a local list; loading a device resolves its device_type through
 * this catalog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Timers;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using System.Linq.Expressions;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary> 编码器类。</summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.EncoderDeviceUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.EncoderDeviceEditForm")]
    [PropertyBag("/PropertyBags/EncoderDevice")]
    public class EncoderDevice : CoderDevice, IStateWatcher, IPingable,IAlarmSynchronization,IIDName
    {
        #region private
        EncoderDeviceType m_DeviceType;
        /// <summary>
        /// Sent to the server as is_shenyan, 1 for true and 0 for false.
        /// </summary>
        bool m_IsShenYan;
        int m_InportCount;
        
        /// <summary>
        /// Threshold for IsStandard: a type ID that parses to this value or higher counts as
        /// standard.
        /// </summary>
        static readonly int StandardEncoderDeviceTypeNO = 8449;

        /// <summary>
        /// Raw dispatch server ID read from the data row. It is used to find the DispatchServer on
        /// load and is sent as a fallback on save when no relation exists.
        /// </summary>
        string m_DispatchServerID;
        string m_SubnetMask;
        string m_GateWay;

        #endregion

        public EncoderDevice()
        {
            // DeviceKind 2 matches the device_kind filter "2" used when building the type catalog.
            // m_DBState "2" makes InternalGetConnectionState report Offline until the state
            // changes.
            DeviceKind = 2;
            m_DBState = "2";
        }

        #region 属性
        /// <summary>设备类型。</summary>
        public EncoderDevice.EncoderDeviceType DeviceType
        {
            get
            {
                if (m_DeviceType != null)
                {
                    // For type IDs 8476, 8449 and 8195, the getter returns the manufacturer's own
                    // entry with the same ID from Manufacture.EncoderIncludedTypes, not the stored
                    // catalog object. For these IDs Manufacture must be set. Every other type is
                    // returned as stored.
                    if (m_DeviceType.ID == "8476" || m_DeviceType.ID == "8449" || m_DeviceType.ID == "8195")//特殊处理8476重复采集对应厂家的类型采集出来.
                    {
                        return this.Manufacture.EncoderIncludedTypes[m_DeviceType.ID];
                    }
                }
                return m_DeviceType;
            }
            set
            {
                // Marks the device dirty only when the reference changes. The rule check runs on
                // every assignment: null breaks the "DeviceType" rule but is still stored.
                if (m_DeviceType != value)
                    IsDirty = true;
                RuleBroken("DeviceType", value == null, ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.DeviceTypeNull"));
                m_DeviceType = value;
            }
        }

        /// <summary> 标记该设备是否送检而不受ZXVNMS的管理。true表示该设备送检而不受ZXVNMS的管理。</summary>
        public bool ShenYan
        {
            get { return m_IsShenYan; }
            set { m_IsShenYan = value; }
        }

        /// <summary>视频输入路数</summary>
        public int InportCount
        {
            get { return m_InportCount; }
            set { m_InportCount = value; }
        }

        /// <summary>调度台ID</summary>
        internal string DispatchServerID
        {
            get { return m_DispatchServerID; }
            set { m_DispatchServerID = value; }
        }

        /// <summary>子网掩码</summary>
        public string SubnetMask
        {
            get { return m_SubnetMask; }
            set { m_SubnetMask = value; }
        }

        /// <summary>网关</summary>
        public string GateWay
        {
            get { return m_GateWay; }
            set { m_GateWay = value; }
        }

        /// <summary>所属调度台</summary>
        public DispatchServer DispatchServer
        {
            get
            {
                // Calls Refresh on every read, then returns the parent of the first
                // DispachRelation in Parents. It returns null when there is no relation or when
                // that parent is not a DispatchServer.
                Refresh();
                DispachRelation rel = this.Parents.First<DispachRelation>();
                if (rel != null)
                    return rel.ParentDevice as DispatchServer;
                return null;
            }
            set
            {
                // Null removes any existing relation and marks the "DispatchServer" rule broken. A
                // different server replaces the relation and clears the rule. The same server
                // changes nothing, so the rule state stays as it was. This setter only constructs
                // the DispachRelation and does not keep a reference to it.
                string message = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.DispatchServerNull"); 
                if (value == null)
                {
                    DispachRelation rel = this.Parents.First<DispachRelation>();
                    if (rel != null)
                    {
                        rel.Remove();
                    }
                    RuleBroken("DispatchServer", true,message);
                    return;
                }
                DispachRelation r = this.Parents.First<DispachRelation>();
                if (r != null)
                {
                    if (r.ParentDevice != value)
                    {
                        r.Remove();
                        new DispachRelation(value, this);
                        RuleBroken("DispatchServer", false, message);
                    }
                }
                else
                {
                    new DispachRelation(value, this);
                    RuleBroken("DispatchServer", false, message);
                }
            }
        }

        public bool IsStandard
        {
            get
            {
                try
                {
                    // Parses the type ID as a number and compares it with 8449. For example,
                    // "8500" gives true and "8000" gives false. A non-numeric ID, or a null
                    // DeviceType, lands in the catch and gives false.
                    return Convert.ToInt32(DeviceType.ID) >= StandardEncoderDeviceTypeNO;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        public void ClearPassword()
        {
            // The request is keyed by this device's ID, so a device not yet saved is rejected. The
            // server response is ignored.
            if (IsNew)
                throw new TORTAVIAException("尚未保存的PU不能被清空密码.");
            TORTAVIA.NetView.Proxy.ProtocolBuilder builder = new TORTAVIA.NetView.Proxy.ProtocolBuilder(50205);
            builder.CreateNode("parameter").AddAttribute("encoderId", this.ID);
            TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }

        public void Restart()
        {
            // Sends an IE_ENCODER_SET with sub_type 50829 and port 0 for this encoder. Nothing is
            // read from the reply.
            ProtocolBuilder builder = new ProtocolBuilder(50811);
            ProtocolNode node = builder.CreateNode("IE_ENCODER_SET");
            node.AddAttribute("sub_type", 50829);
            node.AddAttribute("encoder_id", ID);
            node.AddAttribute("port", 0);
            TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
        }

        #region Device 成员
        protected override DataRow InternalInitProperties()
        {
            // Base properties are loaded first. device_type is then resolved through the type
            // catalog, which may load it from the server on first use. inport_num must parse as an
            // integer.
            DataRow row = base.InternalInitProperties();
            string type = row["device_type"].ToString().Trim();
            this.DeviceType = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[type];
            // is_shenyan is optional. If the column is missing the value is false. If it is
            // present, "0" gives false and any other value, such as "1", gives true.
            if (row.Table.Columns["is_shenyan"] != null)
            {
                this.m_IsShenYan = (row["is_shenyan"] == null ? 0 : (row["is_shenyan"].ToString() == "0"?0 : 1)) > 0;
            }
            else
            {
                this.m_IsShenYan = false;
            }

            this.InportCount = Convert.ToInt32(row["inport_num"].ToString());
            this.MacAddress = row["mac_addr"].ToString();

            this.DispatchServerID = row["dispatch_server_id"].ToString().Trim();
            this.SubnetMask = row["subnetmask"].ToString();
            this.GateWay = row["gateway"].ToString();
            // Looks up the dispatch server in three places merged together: all module items, the
            // user's assigned devices and the user's ghost devices. If the ID is found nowhere, a
            // placeholder with that ID is refreshed and added to GhostDevices. Later loads then
            // find it in the merged list instead of creating another placeholder.
            if (!string.IsNullOrEmpty(DispatchServerID))
            {
                IDNameCollection<DispatchServer> all = ModuleManager.Instance.GetAllItems<DispatchServer>();
                all.AppendFrom<DispatchServer>(ModuleManager.Instance.Context.User.AssignedDevices.GetItems<DispatchServer>());
                all.AppendFrom<DispatchServer>(ModuleManager.Instance.Context.User.GhostDevices.GetItems<DispatchServer>());
                DispatchServer device = all[DispatchServerID];
                if (device == null)//离线设备.
                {
                    DispatchServer ghost = new DispatchServer();
                    ghost.ID = DispatchServerID;
                    ghost.Refresh();
                    ModuleManager.Instance.Context.User.GhostDevices.Add(ghost);
                    this.DispatchServer = ghost;
                }
                else
                {
                    this.DispatchServer = device;
                }
            }
            return row;
        }

        public override string Description
        {
            get
            {
                // Builds the text from the type name followed by the IP in square brackets,
                // calling Refresh first if the IP has not been loaded. With no type it returns an
                // empty string. The setter passes the value to the base class, but this getter
                // never reads it back.
                if (DeviceType != null)
                {
                    if (this.IP == null)
                        this.Refresh();
                    return DeviceType.Name + " [" + this.IP + "]";
                }
                return string.Empty;
            }
            set
            {
                base.Description = value;
            }
        }

        protected internal override string InternalSave()
        {
            // Writes every persisted field into one IE_D_ENCODER_DEVICE_SAVE node. The office, the
            // connect server and the dispatch server each fall back to their stored ID when the
            // object is not loaded. Dates use yyyy-MM-dd. Reading DispatchServer here also calls
            // Refresh.
            ProtocolBuilder builder = new ProtocolBuilder(50325);
            ProtocolNode node = builder.CreateNode("IE_D_ENCODER_DEVICE_SAVE");
            node.AddAttribute("device_id", ID);
            node.AddAttribute("device_name", Name);
            if (ParentOffice == null)
            {
                node.AddAttribute("office_id", this.ParentOfficeID);
            }
            else
            {
                node.AddAttribute("office_id", this.ParentOffice.ID);
            }
            node.AddAttribute("device_kind", DeviceKind);
            node.AddAttribute("device_type", DeviceType.ID);
            node.AddAttribute("device_use_state", Convert.ToInt32(this.DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(this.ConnectMode));
            node.AddAttribute("device_model", DeviceModel);
            node.AddAttribute("manufacture_id", Manufacture.ID);
            node.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", this.UseYears);
            node.AddAttribute("install_site", this.InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", this.PrincipalPhone);
            node.AddAttribute("principal_email", this.PrincipalEmail);
            node.AddAttribute("x", this.Location.X);
            node.AddAttribute("y", this.Location.Y);
            node.AddAttribute("ip_address", this.IP);
            node.AddAttribute("listen_port", this.ListenPort);
            node.AddAttribute("inport_num", this.InportCount);
            node.AddAttribute("outport_num", this.OutportCount);
            node.AddAttribute("pswd", this.PassWord);
            node.AddAttribute("device_user_name", this.User);
            node.AddAttribute("multicast_addr", "");
            node.AddAttribute("is_shenyan", m_IsShenYan?1:0);

            if (this.InputServer == null)
            {
                node.AddAttribute("connect_server_id", this.InputServerID);
            }
            else
            {
                node.AddAttribute("connect_server_id", this.InputServer.ID);
            }

            node.AddAttribute("di_num", DICount);
            node.AddAttribute("do_num", DOCount);
            node.AddAttribute("web_page", WebPage);
            node.AddAttribute("mac_addr", this.MacAddress);
            node.AddAttribute("subnetmask", this.SubnetMask);
            node.AddAttribute("gateway", this.GateWay);
            if (this.DispatchServer == null)
            {
                node.AddAttribute("dispatch_server_id", this.DispatchServerID);
            }
            else
            {
                node.AddAttribute("dispatch_server_id", this.DispatchServer.ID);
            }
            DataSet set = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // Returns the device_id from the first response row when the response table exists;
            // otherwise returns the current ID unchanged.
            if (set != null)
            {
                DataTable table = set.Tables["IE_D_ENCODER_DEVICE_SAVE_RES"];
                if (table != null)
                {
                    return table.Rows[0]["device_id"].ToString();
                }
            }
            return ID;
        }

        protected internal override void InternalDelete()
        {
            // AI and encoder child devices are first copied into a separate list, so Children is
            // not enumerated while those children are being deleted. The encoder itself is then
            // deleted on the server, and after that in the base class.
            IList<Device> needDeleteDevices = new List<Device>();
            foreach (IDeviceRelation r in Children)
            {
                if (r.ChildDevice is AIDevice || r.ChildDevice is EncoderChildrenDevice)
                {
                    needDeleteDevices.Add(r.ChildDevice);
                }
            }
            foreach (Device d in needDeleteDevices)
            {
                d.Delete();
            }
            ProtocolBuilder builder = new ProtocolBuilder("50327");
            ProtocolNode node = builder.CreateNode("IE_D_ENCODER_DEVICE_DELETE");
            node.AddAttribute("device_id", ID);
            TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
            base.InternalDelete();
        }

        public override int Delete()
        {
            // A watched encoder cannot be deleted; call StopWatch before Delete.
            if (IsWatching)
                throw new TORTAVIAException("正在被监控的设备不能被删除.");
            return base.Delete();
        }

        #endregion

        #region IStateWatcher 成员

        /// <summary>
        /// Created on first access. It holds the last state the timer query reported for this
        /// encoder.
        /// </summary>
        EncoderDeviceStateWatcher m_Watcher;
        public EncoderDeviceStateWatcher Watcher
        {
            get
            {
                if (m_Watcher == null)
                {
                    m_Watcher = new EncoderDeviceStateWatcher();
                }
                return m_Watcher;
            }
        }

        /// <summary>
        /// One timer shared by all encoders. It stays null until the first StartWatch and is then
        /// kept for reuse.
        /// </summary>
        static System.Timers.Timer m_WatchTimer;
        internal static System.Timers.Timer WatchTimer
        {
            get { return m_WatchTimer; }
            set { m_WatchTimer = value; }
        }

        /// <summary>
        /// Encoders polled on each timer tick, shared by all instances. StartWatch adds to it,
        /// StopWatch removes from it, and the tick enumerates it.
        /// </summary>
        static IList<EncoderDevice> m_WatchEncoderDevices;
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

        static void Proxy_AsyncProcessCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            EncoderDevice device;
            // Locks ModuleManager.Instance so watcher updates are serialized with other code that
            // locks the same object. A reply whose user state is not an EncoderDevice is ignored.
            lock (ModuleManager.Instance)
            {
                device = e.UserState as EncoderDevice;
                if (device != null)
                {
                    // On success the reply protocol fills the watcher. On error the state becomes
                    // false and the description becomes the error message. In both cases the
                    // timestamp is set and StateChanged is raised.
                    if (e.Error == null)
                    {
                        device.Watcher.FillData(e.Protocol);
                    }
                    else
                    {
                        device.Watcher.EncoderDeviceState = false;
                        device.Watcher.Description = e.Error.Message;
                    }
                    device.Watcher.DateTime = DateTime.Now;
                    device.OnStateChanged();
                    LoggingService.Debug("编码器:" + device.Name + ",Handler:" + e.Handler.ToString());
                }
            }
        }
       
        /// <summary>编码器状态Timer  时间间隔默认为5s.</summary>
        static void WatchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Sends the GetPuState message for each watched encoder, addressed by its ID with the
            // device as user state, so the reply reaches Proxy_AsyncProcessCompleted. A failure to
            // send for one device is logged, and the loop continues with the others. StartWatch
            // also calls this directly with null arguments.
            foreach (EncoderDevice device in WatchEncoderDevices)
            {
                try
                {
                    string protocol = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Message version=\"1.0\"><Header Message_Type=\"GetPuState\" Session_ID=\"\" Sequence_Number=\"\" /><parameters></parameters></Message>";
                    TORTAVIA.NetView.Proxy.DataService.Proxy.AsyncProcess(device.ID, protocol, device, Proxy_AsyncProcessCompleted);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        #endregion

        public bool IsWatching
        {
            get
            {
                // True only when the timer exists, is enabled and lists this encoder. A device
                // still in the list while the timer is disabled counts as not watched.
                if (WatchTimer == null || !WatchTimer.Enabled)
                {
                    return false;
                }
                if (WatchEncoderDevices.Contains(this))
                    return true;
                return false;
            }
        }

        public void StartWatch()
        {
            if (!IsWatching)
            {
                if (WatchTimer == null)
                {
                    // The interval comes from the EncoderDevice.WatchTimer.Interval property, 5000
                    // ms by default. The Elapsed handler is attached only when the timer is
                    // created, so it is never attached twice.
                    double timerInterval = PropertyService.Get<double>("EncoderDevice.WatchTimer.Interval", 5000d);
                    WatchTimer = new System.Timers.Timer(timerInterval);
                    WatchTimer.Elapsed += new ElapsedEventHandler(WatchTimer_Elapsed);
                }
                if (!WatchEncoderDevices.Contains(this))
                {
                    WatchEncoderDevices.Add(this);
                }
                // If the timer was stopped, enabling it also triggers one immediate poll, so the
                // first state arrives without waiting a full interval. If the timer is already
                // running, the new encoder is first polled on the next tick.
                if (!WatchTimer.Enabled)
                {
                    WatchTimer.Enabled = true;
                    WatchTimer_Elapsed(null, null);
                }
                EventHandler<EventArgs> eh = m_StartWatched;
                if (eh != null)
                {
                    eh(this, EventArgs.Empty);
                }
            }
        }

        public void StopWatch()
        {
            if (IsWatching)
            {
                // Stops the shared timer when the last watched encoder leaves the list. The timer
                // object is kept for the next StartWatch.
                WatchEncoderDevices.Remove(this);
                if (WatchEncoderDevices.Count == 0)
                {
                    WatchTimer.Enabled = false;
                }
                EventHandler<EventArgs> eh = m_StopWatched;
                if (eh != null)
                {
                    eh(this, EventArgs.Empty);
                }
            }
        }

        EventHandler<EventArgs> m_StateChanged;
        public event EventHandler<EventArgs> StateChanged
        {
            // The accessors are synchronized on the instance. Each raise method copies the
            // delegate into a local before checking it, so a concurrent remove cannot clear it
            // between the check and the call.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_StateChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_StateChanged -= value;
            }
        }

        protected internal void OnStateChanged()
        {
            // Called from the async completion inside the ModuleManager.Instance lock, so handlers
            // run on whatever thread delivers that completion and still hold the lock.
            EventHandler<EventArgs> eh = m_StateChanged;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        EventHandler<EventArgs> m_StartWatched;
        public event EventHandler<EventArgs> StartWatched
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_StartWatched += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_StartWatched -= value;
            }
        }

        EventHandler<EventArgs> m_StopWatched;
        public event EventHandler<EventArgs> StopWatched
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_StopWatched += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_StopWatched -= value;
            }
        }

        /// <summary>
        /// 编码器设备类型。
        /// </summary>
        public class EncoderDeviceType : IIDName
        {
            /// <summary> 5000EncodeSDK 编码器ID</summary>
            public static EncoderDeviceType Encoder5000SDK;

            string m_ID;
            string m_Name;

            //设备厂家
            string m_ManufactureID = "0";
            //设备驱动下载路径
            string m_Url = "";

            /// <summary>
            /// Cached type catalog. It is null until first read or until set from a local list, and
            /// ClearData sets it back to null.
            /// </summary>
            static IDNameCollection<EncoderDeviceType> m_EncoderDeviceTypes;
            public string ID
            {
                get { return m_ID; }
                // ID and Name are trimmed on assignment, so lookups by type ID match even when the
                // row value has surrounding spaces.
                internal set { m_ID = value.Trim(); }
            }
            public string Name
            {
                get { return m_Name; }
                internal set { m_Name = value.Trim(); }
            }
            public string ManufactureID
            {
                get { return m_ManufactureID; }
                set { m_ManufactureID = value; }
            }
            public string Url
            {
                get { return m_Url; }
                set { m_Url = value; }
            }

            public static IDNameCollection<EncoderDeviceType> EncoderDeviceTypes
            {
                get
                {
                    // Loads the catalog once, keeping only rows with device_kind "2" or "0".
                    // downloadurl and manufacture_id are read only if those columns exist. A null
                    // dataset or a missing table leaves the catalog empty. The cache is assigned
                    // before the request, so after a logged exception a later read returns that
                    // collection without loading again.
                    if (m_EncoderDeviceTypes == null)
                    {
                        m_EncoderDeviceTypes = new IDNameCollection<EncoderDeviceType>();
                        try
                        {
                            TORTAVIA.NetView.Proxy.ProtocolBuilder builder = new ProtocolBuilder(50343);
                            TORTAVIA.NetView.Proxy.ProtocolNode node = builder.CreateNode("IE_D_TYPE_QUERY");
                            DataSet set = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
                            if (set != null)
                            {
                                DataTable table = set.Tables["IE_D_TYPE_QUERY_RES"];
                                if (table != null)
                                {
                                    foreach (DataRow row in table.Rows)
                                    {
                                        if (row["device_kind"].ToString() == "2" || row["device_kind"].ToString() == "0")
                                        {
                                            EncoderDeviceType type = new EncoderDeviceType();
                                            type.ID = row["device_type"].ToString();
                                            type.Name = row["type_name"].ToString();

                                            //设备驱动下载路径
                                            if (table.Columns["downloadurl"] != null)
                                            {
                                                type.m_Url = row["downloadurl"].ToString();
                                            }
                                            //设备厂家
                                            if (table.Columns["manufacture_id"] != null)
                                            {
                                                type.ManufactureID = row["manufacture_id"].ToString();
                                            }
                                            m_EncoderDeviceTypes.Add(type);
                                            // Type 8195 is also exposed through the static
                                            // Encoder5000SDK field.
                                            if (type.ID == "8195")
                                            {
                                                Encoder5000SDK = type;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            ICSharpCode.Core.LoggingService.Error("编码器类型查询协议不通50343" + e.ToString());
                            throw new Exception("编码器类型查询协议不通50343");
                        }
                    }
                    return m_EncoderDeviceTypes;
                }
            }

            public static void SetCollectionByLocalDB(IDNameCollection<EncoderDeviceType> list)
            {
                // Replaces the cache with the given list; a null list leaves the current cache in
                // place. Encoder5000SDK is not updated from the list.
                if (list != null) m_EncoderDeviceTypes = list;
            }

            /// <summary>重置已经加载的编码器类型。</summary>
            public static void ClearData()
            {
                // The next read of EncoderDeviceTypes queries the server again. Encoder5000SDK
                // keeps its previous value until that reload finds type 8195.
                m_EncoderDeviceTypes = null;
            }

            public bool IsNVR
            {
                get
                {
                    try
                    {
                        // Counts as NVR when the ID parses into 8801 through 9000, both ends
                        // included. For example, 8800 gives false and 9000 gives true; a
                        // non-numeric ID gives false.
                        int id = Convert.ToInt32(this.m_ID);
                        return id > 8800 && id <= 9000;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
        #region IAlarmSynchronization 成员

        public void Synchronization(AlarmSynchronizationCallBack callback)
        {
            SynchronizationHelper.DoSynchronization(this, callback);
        }

        #endregion

        public T CreateEncoderChildrenDevice<T>() where T:EncoderChildrenDevice
        {
            // The parent office creates the child and the child is bound to this encoder.
            // ParentOffice must be set. The child is not saved here.
            EncoderChildrenDevice device = this.ParentOffice.Create(typeof(T)) as EncoderChildrenDevice;
            device.EncoderDevice = this;
            return (T)((Device)device);
        }

        #region IPingable 成员

        public void Ping()
        {
            PingService.Ping(this);
        }

        #endregion

        public T GetEncoderChildrenDevice<T>(int port) where T : EncoderChildrenDevice
        {
            // Linear scan that returns the first sub-device of type T on the given port, or null
            // if none matches.
            IDNameCollection<T> encoderChilds = GetSubDevices<T>();
            foreach (T child in encoderChilds)
            {
                if (child.Port == port)
                {
                    return child;
                }
            }
            return null;
        }

        public T GetEncoderChildrenDevice<T>(string port) where T : EncoderChildrenDevice
        {
            // Converts the port with Convert.ToInt32: a null string becomes port 0, and
            // non-numeric text throws before any search.
            int p = Convert.ToInt32(port);
            return GetEncoderChildrenDevice<T>(p);
        }

        #region Device
        protected override ConnectionState InternalGetConnectionState()
        {
            // Derived only from m_DBState: "2", the constructor default, means Offline, and any
            // other value means Online.
            if (m_DBState == "2")
            {
                return ConnectionState.Offline;
            }
            else
            {
                return ConnectionState.Online;
            }
        }

        protected override void InternalMoveToOffice(Office o)
        {
            // Moves only the children that are in the same office as this encoder; children in
            // other offices stay where they are. This must run before base.InternalMoveToOffice,
            // because the comparison uses the current ParentOffice.
            IDNameCollection<EncoderChildrenDevice> all = GetSubDevices<EncoderChildrenDevice>();
            foreach (EncoderChildrenDevice device in all)
            {
                if (device.ParentOffice == this.ParentOffice)
                {
                    device.MoveToOffice(o);
                }
            }
            base.InternalMoveToOffice(o);
        }
        #endregion
    }
}
