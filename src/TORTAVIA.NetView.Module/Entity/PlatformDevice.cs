/*
 * Models a platform server device: its network address, ports and resource thresholds, how they
 * are persisted, and its live status. InternalInitProperties copies database columns into
 * properties. InternalSave sends every property back in one request and returns the
 * server-assigned ID only when the record is new. For monitoring, StartWatch registers the device
 * with StateWatcherManager, and each Trigger sends an asynchronous state query. The completion
 * handler fills the CPU, memory and network fields under a lock on ModuleManager.Instance, then
 * raises StateChanged. Delete is refused while the device is being watched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using System.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORTAVIA.NetView.Module.Entity
{
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.PlatformDeviceEditForm")]
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PlatformDeviceUIInfo")]
    public class PlatformDevice : DisConnectDevice, ITimerTriggerStateWatcher, IStateWatcher, IPingable
    {
        public PlatformDevice()
        {
            // DeviceKind 1 matches the constant device_kind sent by InternalSave. Setting
            // m_DBState to "0" makes InternalGetConnectionState report Offline until that field
            // changes.
            DeviceKind = 1;
            m_DBState = "0";
        }

        /// <summary>
        /// 设备登陆状态
        /// </summary>
        public enum DeviceLoginState : int
        {
            Login = 1,
            Logout = 2,
        }

        #region Property

        private string m_IP;
        /// <summary>
        /// 获取或设置平台设备的IP地址
        /// </summary>
        [RollBack(true)]
        public string IP
        {
            get { return m_IP; }
            set
            {
                // The value is stored even when empty. The rule check only flags the "IP" rule as
                // broken when the value is null or empty.
                m_IP = value;
                RuleBroken("IP", string.IsNullOrEmpty(value), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.IPNull"));
            }
        }

        private string m_PrivateIP;
        /// <summary>
        /// 获取或设置平台设备的私网IP地址
        /// </summary>
        [RollBack(true)]
        public string PrivateIP
        {
            get { return m_PrivateIP; }
            set
            {
                // Same pattern as IP. An empty private address is stored but flagged under
                // "PrivateIP".
                m_PrivateIP = value;
                RuleBroken("PrivateIP", string.IsNullOrEmpty(value), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.PrivateIPNull"));
            }
        }

        public override string Description
        {
            get
            {
                // An empty IP gives an empty description. Otherwise the result is
                // "[<IP>],[<Port>]", and a DispatchServer also appends its SipPort, for example
                // ",[5060]" with the default.
                if (string.IsNullOrEmpty(IP))
                {
                    return string.Empty;
                }
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                sb.Append(IP);
                sb.Append("],[");
                sb.Append(Port);
                sb.Append("]");

                if (this is DispatchServer)
                {
                    sb.Append(",[");
                    sb.Append(SipPort);
                    sb.Append("]");
                }
                return sb.ToString();
            }
            // Assignments are ignored, so the text is always rebuilt from IP, Port and SipPort.
            set
            {
            }
        }

        private int m_Port = 8000;
        /// <summary>
        /// 获取或设置协议端口
        /// </summary>
        [RollBack(true)]
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        private string m_Url;
        /// <summary>
        /// 获取或设置平台设备的Web地址
        /// </summary>
        [RollBack(true)]
        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        private DeviceLoginState m_LoginState;
        /// <summary>
        /// 获取设备登陆状态
        /// </summary>
        [RollBack(true)]
        public DeviceLoginState LoginState
        {
            get { return m_LoginState; }
            set { m_LoginState = value; }
        }

        private string m_SubnetMask;
        /// <summary>
        /// 子网掩码
        /// </summary>
        public string SubnetMask
        {
            get { return m_SubnetMask; }
            set { m_SubnetMask = value; }
        }
        private string m_GateWay;
        /// <summary>
        /// 网关
        /// </summary>
        public string GateWay
        {
            get { return m_GateWay; }
            set { m_GateWay = value; }
        }

        /// <summary>
        /// The thresholds default to 80 (CPU and memory) and 60 (send and receive) until loaded.
        /// They are saved under the iCPUSummit-style attribute names.
        /// </summary>
        private int m_CPUSummit = 80;
        /// <summary>
        /// 获取或设置CPUSummit
        /// </summary>
        [RollBack(true)]
        public int CPUSummit
        {
            get { return m_CPUSummit; }
            set { m_CPUSummit = value; }
        }

        private int m_MemSummit = 80;
        /// <summary>
        /// 获取或设置MemSummit
        /// </summary>
        [RollBack(true)]
        public int MemSummit
        {
            get { return m_MemSummit; }
            set { m_MemSummit = value; }
        }

        private int m_SendSummit = 60;
        /// <summary>
        /// 获取或设置SendSummit
        /// </summary>
        [RollBack(true)]
        public int SendSummit
        {
            get { return m_SendSummit; }
            set { m_SendSummit = value; }
        }

        private int m_RecvSummit = 60;
        /// <summary>
        /// 获取或设置RecvSummit
        /// </summary>
        [RollBack(true)]
        public int RecvSummit
        {
            get { return m_RecvSummit; }
            set { m_RecvSummit = value; }
        }

        private int m_SipPort = 5060;
        /// <summary>
        /// sip端口
        /// </summary>
        [RollBack(true)]
        public int SipPort
        {
            get { return m_SipPort; }
            set { m_SipPort = value; }
        }

        /// <summary>
        /// Raw ID loaded from center_server_id and sent back unchanged by InternalSave. The
        /// CenterServer property does not use it.
        /// </summary>
        private string m_CenterServerID = "";
        protected internal string CenterServerID
        {
            get { return m_CenterServerID; }
            set { m_CenterServerID = value; }
        }

        /// <summary>
        /// 中心服务器的引用
        /// </summary>
        public CenterServer CenterServer
        {
            get
            {
                // Any exception thrown during the lookup is swallowed and yields null. The as-cast
                // also gives null when the master parent is not a CenterServer.
                try
                {
                    CenterServer centerServer = Parents.First<MasterRelation>().ParentDevice as CenterServer;
                    return centerServer;
                }
                catch
                {
                }
                return null;
            }
        }
        #endregion

        #region 操作
        /// <summary>
        /// 异步处理
        /// </summary>
        public int AsyncProcess(string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh)
        {
            // Sends the request with this device's ID. The returned int is the handle
            // CancelAsyncProcess expects.
            return DataService.Proxy.AsyncProcess(ID, strData, data, eh);
        }

        /// <summary>
        /// 取消异步处理
        /// </summary>
        public void CancelAsyncProcess(int hander)
        {
            DataService.Proxy.CancelAsync(hander);
        }

        /// <summary>
        /// 数据库读取数据后初始化
        /// </summary>
        protected override DataRow InternalInitProperties()
        {
            // The base class reads the common columns first and returns the row. Each
            // Convert.ToInt32 here throws FormatException on non-numeric text, including the empty
            // string produced by DBNull.ToString().
            DataRow dr = base.InternalInitProperties();
            //平台设备专用
            DeviceType = (DeviceType)Convert.ToInt32(dr["device_type"].ToString());
            CenterServerID = dr["center_server_id"].ToString();
            // These setters run their rule checks during loading, so an empty address column
            // leaves the loaded object with a broken rule.
            IP = dr["service_addr"].ToString();
            PrivateIP = dr["private_service_addr"].ToString();
            Port = Convert.ToInt32(dr["service_port"].ToString());
            Url = dr["web_page"].ToString();
            // sip_port is optional. When the column is absent or null, SipPort keeps its default
            // of 5060.
            if (dr.Table.Columns.Contains("sip_port") && dr["sip_port"] != DBNull.Value)
            {
                SipPort = Convert.ToInt32(dr["sip_port"].ToString());
            }
            LoginState = (DeviceLoginState)(Convert.ToInt32(dr["login_state"].ToString()));
            CPUSummit = Convert.ToInt32(dr["iCPUSummit"].ToString());
            MemSummit = Convert.ToInt32(dr["iMemSummit"].ToString());
            SendSummit = Convert.ToInt32(dr["iSendSummit"].ToString());
            RecvSummit = Convert.ToInt32(dr["iRecvSummit"].ToString());
            SubnetMask = dr["subnetmask"].ToString();
            GateWay = dr["gateway"].ToString();
            return dr;
        }
        private DeviceType m_DeviceType;
        [RollBack(true)]
        public DeviceType DeviceType
        {
            get
            {
                return m_DeviceType;
            }
            set
            {
                m_DeviceType = value;
            }
        }

        /// <summary>
        /// 本地服务器自身保存接口
        /// </summary>
        protected internal override string InternalSave()
        {
            // The base save runs first and its return value is ignored. Only the ID from this
            // request's reply is returned.
            base.InternalSave();
            ProtocolBuilder pb = new ProtocolBuilder("50333");
            ProtocolNode node = pb.CreateNode("IE_D_PLATFORM_DEVICE_SAVE");
            node.AddAttribute("device_id", ID);
            node.AddAttribute("device_name", Name);
            // Uses the ID of the loaded ParentOffice object when there is one, otherwise the
            // stored ParentOfficeID.
            if (ParentOffice != null)
            {
                node.AddAttribute("office_id", ParentOffice.ID);
            }
            else
            {
                node.AddAttribute("office_id", ParentOfficeID);
            }
            // Constant 1, matching the DeviceKind set in the constructor.
            node.AddAttribute("device_kind", 1);
            node.AddAttribute("device_type", Convert.ToInt32(this.DeviceType));
            node.AddAttribute("device_use_state", Convert.ToInt32(DeviceUseState));
            node.AddAttribute("connect_mode", Convert.ToInt32(ConnectMode));
            node.AddAttribute("device_model", DeviceModel);
            // Manufacture must be set before saving, because its ID is read unconditionally.
            node.AddAttribute("manufacture_id", Manufacture.ID);
            // Dates are sent as yyyy-MM-dd.
            node.AddAttribute("purchase_time", PurchaseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_time", UseTime.ToString("yyyy-MM-dd"));
            node.AddAttribute("use_years", UseYears.ToString());
            node.AddAttribute("install_site", InstallSite);
            node.AddAttribute("device_principal", this.Principal);
            node.AddAttribute("principal_tel", PrincipalPhone);
            node.AddAttribute("principal_email", PrincipalEmail);
            node.AddAttribute("x", Location.X);
            node.AddAttribute("y", Location.Y);
            node.AddAttribute("service_addr", IP);
            node.AddAttribute("private_service_addr", PrivateIP);
            node.AddAttribute("service_port", Port);
            node.AddAttribute("subnetmask", SubnetMask);
            node.AddAttribute("gateway", GateWay);
            node.AddAttribute("center_server_id", CenterServerID);
            node.AddAttribute("web_page", Url);
            node.AddAttribute("login_state", Convert.ToInt32(LoginState));
            node.AddAttribute("iCPUSummit", CPUSummit);
            node.AddAttribute("iMemSummit", MemSummit);
            node.AddAttribute("iSendSummit", SendSummit);
            node.AddAttribute("iRecvSummit", RecvSummit);
            node.AddAttribute("sip_port", SipPort);
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // An empty ID means the record is new. The server-assigned device_id is read from the
            // first reply row and returned, while saving an existing device returns "". If the new
            // ID matches the context's CMSID and this object is a VirtualCenterServer, it becomes
            // ModuleManager's CenterServer.
            if (ID == "")
            {
                string id = ds.Tables["IE_D_PLATFORM_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
                if (id.Trim() == ModuleManager.Instance.Context.CMSID.Trim())
                {
                    VirtualCenterServer vs = this as VirtualCenterServer;
                    if (vs != null)
                    {
                        ModuleManager.Instance.CenterServer = vs;
                    }
                }
                return id;
            }
            return "";
        }

        /// <summary>
        /// 本地服务器自身删除接口
        /// </summary>
        protected internal override void InternalDelete()
        {
            ProtocolBuilder pb = new ProtocolBuilder("50335");
            ProtocolNode node = pb.CreateNode("IE_D_PLATFORM_DEVICE_DELETE");
            node.AddAttribute("platform_device_id", ID);
            // Only a null DataSet counts as failure. The server-side delete runs before
            // base.InternalDelete, so a failure throws before any local deletion.
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            if (ds == null)
            {
                throw new TORTAVIAException("删除平台设备失败");
            }
            base.InternalDelete();
        }

        public override int Delete()
        {
            // A watched device must be stopped with StopWatch before it can be deleted.
            if (IsWatching)
            {
                throw new TORTAVIAException("正在被监控的设备不能被删除.");
            }
            return base.Delete();
        }
        #endregion

        #region IStateWatcher 成员

        public bool IsWatching
        {
            // Membership in the static StateWatcherItems of StateWatcherManager<PlatformDevice>, a
            // list shared by every PlatformDevice.
            get { return StateWatcherManager<PlatformDevice>.StateWatcherItems.Contains(this); }
        }

        public void StartWatch()
        {
            // Registers the device only once, but StartWatched is raised on every call, even when
            // the device was already watched.
            if (!IsWatching)
            {
                StateWatcherManager<PlatformDevice>.StartWatch(this);
            }
            EventHandler<EventArgs> handler = StartWatchedHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void StopWatch()
        {
            // Unregisters only when watched. StopWatched is raised regardless.
            if (IsWatching)
            {
                StateWatcherManager<PlatformDevice>.StopWatch(this);
            }
            EventHandler<EventArgs> handler = StopWatchedHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each event keeps its own handler field, with synchronized add and remove; Synchronized
        /// on an instance method locks the instance. The raising methods copy the field to a local
        /// first, so a concurrent removal cannot null it between the check and the call.
        /// </summary>
        private EventHandler<EventArgs> StateChangedHandler;
        public event EventHandler<EventArgs> StateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { StateChangedHandler = Delegate.Combine(StateChangedHandler, value) as EventHandler<EventArgs>; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { StateChangedHandler = Delegate.Remove(StateChangedHandler, value) as EventHandler<EventArgs>; }
        }

        protected virtual void OnStateChanged()
        {
            EventHandler<EventArgs> handler = StateChangedHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private EventHandler<EventArgs> StartWatchedHandler;
        public event EventHandler<EventArgs> StartWatched
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { StartWatchedHandler = Delegate.Combine(StartWatchedHandler, value) as EventHandler<EventArgs>; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { StartWatchedHandler = Delegate.Remove(StartWatchedHandler, value) as EventHandler<EventArgs>; }
        }

        private EventHandler<EventArgs> StopWatchedHandler;
        public event EventHandler<EventArgs> StopWatched
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { StopWatchedHandler = Delegate.Combine(StopWatchedHandler, value) as EventHandler<EventArgs>; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { StopWatchedHandler = Delegate.Remove(StopWatchedHandler, value) as EventHandler<EventArgs>; }
        }
        #endregion

        #region ITimerTriggerStateWatcher 成员

        void ITimerTriggerStateWatcher.Trigger()
        {
            // The proxy timeout is lowered to 4 only while the request is built and sent, and
            // finally restores it even if that throws. Because the call is asynchronous, the
            // restore happens when AsyncProcess returns, not when the reply arrives.
            int timeout = DataService.Proxy.TimeOut;
            try
            {
                DataService.Proxy.TimeOut = 4;
                ProtocolBuilder pb = new ProtocolBuilder("55127");
                ProtocolNode node = pb.CreateNode("IE_SERVER");
                node.AddAttribute("id", ID);
                // Passes this device as the user state that the completion handler checks.
                AsyncProcess(pb.GetXML(), this, Proxy_AsyncProcessCompleted);
            }
            finally
            {
                DataService.Proxy.TimeOut = timeout;
            }
        }

        private void Proxy_AsyncProcessCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            try
            {
                // Locking ModuleManager.Instance serializes the field updates with any other code
                // that locks the same object.
                lock (ModuleManager.Instance)
                {
                    // The user state is only checked for being a PlatformDevice. The fields
                    // written below belong to this instance.
                    PlatformDevice device = e.UserState as PlatformDevice;
                    if (device != null)
                    {
                        if (e.Error == null)
                        {
                            // All values come from the first row of the State table. Each
                            // exception flag is true only when its trimmed text is "1".
                            DataTable dt = e.DataSet.Tables["State"];
                            DataTime = Convert.ToDateTime(dt.Rows[0]["Time"].ToString());
                            HasCPUException = (dt.Rows[0]["Exception_CPU"].ToString().Trim() == "1");
                            HasMemException = (dt.Rows[0]["Exception_Mem"].ToString().Trim() == "1");
                            HasNetDownUsageException = (dt.Rows[0]["Exception_NetDownUsage"].ToString().Trim() == "1");
                            HasNetUpUsageException = (dt.Rows[0]["Exception_NetUpUsage"].ToString().Trim() == "1");
                            State_CPU = Convert.ToInt32(dt.Rows[0]["State_CPU"].ToString());
                            State_Mem = Convert.ToInt32(dt.Rows[0]["State_Mem"].ToString());
                            // Integer division by 1000 truncates, so a reported 2500 becomes 2,
                            // and anything under 1000 becomes 0.
                            Net_Down_Usage = Convert.ToInt32(dt.Rows[0]["Net_Down_Usage"].ToString()) / 1000;
                            Net_Up_Usage = Convert.ToInt32(dt.Rows[0]["Net_Up_Usage"].ToString()) / 1000;
                            Net_Delay = Convert.ToInt32(dt.Rows[0]["Net_Delay"].ToString());

                            // StateChanged is raised only after every field parsed without error.
                            OnStateChanged();
                        }
                        else
                        {
                            // A reply error is logged and no StateChanged event is raised.
                            LoggingService.Error("平台设备的Proxy_AsyncProcessCompleted函数报错", e.Error);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // A missing table or a value that fails to parse lands here. It is logged at debug
                // level, any fields already assigned keep their new values, and no event is
                // raised.
                LoggingService.Debug(ex);
            }
        }
        #endregion

        #region 状态


        private DateTime m_DataTime;
        /// <summary>
        /// DataTime and the four exception flags have internal setters. In this class they are
        /// written only by the completion handler.
        /// </summary>
        public DateTime DataTime
        {
            get { return m_DataTime; }
            internal set { m_DataTime = value; }
        }


        private bool m_HasCPUException;
        public bool HasCPUException
        {
            get { return m_HasCPUException; }
            internal set { m_HasCPUException = value; }
        }

        private bool m_HasMemException;
        public bool HasMemException
        {
            get { return m_HasMemException; }
            internal set { m_HasMemException = value; }
        }

        private bool m_HasNetDownUsageException;
        public bool HasNetDownUsageException
        {
            get { return m_HasNetDownUsageException; }
            internal set { m_HasNetDownUsageException = value; }
        }

        private bool m_HasNetUpUsageException;
        public bool HasNetUpUsageException
        {
            get { return m_HasNetUpUsageException; }
            internal set { m_HasNetUpUsageException = value; }
        }

        private int m_Net_Delay;
        public int Net_Delay
        {
            get { return m_Net_Delay; }
            set { m_Net_Delay = value; }
        }

        private int m_Net_Down_Usage;
        public int Net_Down_Usage
        {
            get { return m_Net_Down_Usage; }
            set { m_Net_Down_Usage = value; }
        }

        private int m_Net_Up_Usage;
        public int Net_Up_Usage
        {
            get { return m_Net_Up_Usage; }
            set { m_Net_Up_Usage = value; }
        }

        private int m_State_CPU;
        public int State_CPU
        {
            get { return m_State_CPU; }
            set { m_State_CPU = value; }
        }

        private int m_State_Mem;
        public int State_Mem
        {
            get { return m_State_Mem; }
            set { m_State_Mem = value; }
        }
        #endregion

        #region IPingable 成员
        public void Ping()
        {
            // Pinging is handed to PingService.
            PingService.Ping(this);
        }

        private void PingReturn(object sender, AsyncProcessCompletedEventArgs e)
        {
            // Logs the raw reply. On success the reply is read as XML into a local DataSet. On
            // failure the error message is shown to the user.
            LoggingService.Info(e.Protocol);
            if (e.Error == null)
            {
                DataSet ds = new DataSet();
                System.IO.StringReader sr = new System.IO.StringReader(e.Protocol);
                ds.ReadXml(sr);
                return;
            }
            MessageService.ShowError(e.Error.Message);
        }
        #endregion

        #region Private Method
        protected override ConnectionState InternalGetConnectionState()
        {
            // Connection state depends only on m_DBState: "0" is Offline and any other value is
            // Online.
            if (m_DBState == "0")
            {
                return ConnectionState.Offline;
            }
            return ConnectionState.Online;
        }
        #endregion
    }
}
