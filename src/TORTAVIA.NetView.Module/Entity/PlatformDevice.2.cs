/*
 * Represents a platform server device, adding a network endpoint, resource thresholds and live
 * resource readings to the disconnect-aware device. Properties load through the base query and
 * then from platform-specific columns. InternalSave and InternalDelete send the platform save and
 * delete requests through DataService.Proxy. While the device is registered with
 * StateWatcherManager, each ITimerTriggerStateWatcher.Trigger call sends an asynchronous state
 * query, whose reply is parsed in Proxy_AsyncProcessCompleted and announced through StateChanged.
 * Deletion is refused while the device is being watched, so StopWatch must come first.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using TORTAVIA.NetView.Module.Easponder;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity.UIInfo;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 平台设备:直属于局站，它本身可以说是CMS设备去监控各个下级平台设备，如CenterServer/DispatchServer等
    /// </summary>
    [DefaultUIInfo("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.Base.DefaultUIInfo.PlatformDeviceUIInfo")]
    [DefaultEditor("TORTAVIA.NetView.Utility", "TORTAVIA.NetView.Utility.DefaultEditor.PlatformDeviceEditForm")]
    public class PlatformDevice : DisConnectDevice, ITimerTriggerStateWatcher, IStateWatcher, IPingable, IIDName
    {
        /// <summary>
        /// Loaded from device_type and sent back as device_type on save.
        /// </summary>
        private DeviceType m_DeviceType;

        private string m_IP;
        /// <summary>
        /// The port, threshold and SIP port values here are initial values replaced by
        /// InternalInitProperties; sip_port is the only one that can keep its initial value after a
        /// load.
        /// </summary>
        private int m_Port = 8000;
        private string m_PrivateIP;
        private string m_Url;
        /// <summary>
        /// Defaults to 0, which is neither Login nor Logout, until a load sets it from login_state.
        /// </summary>
        private DeviceLoginState m_LoginState;
        private int m_CPUSummit = 80;
        private int m_MemSummit = 80;
        private int m_SendSummit = 60;
        private int m_RecvSummit = 60;
        /// <summary>
        /// Read from center_server_id; InternalSave falls back to it only when no CenterServer
        /// relation is found.
        /// </summary>
        private string m_CenterServerID;

        private int m_SipPort = 5060;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PlatformDevice()
        {
            //平台设备的KIND=1;
            this.DeviceKind = 1;
            // Starting at "0" makes InternalGetConnectionState report Offline until m_DBState is
            // changed.
            this.m_DBState = "0";
        }

        /// <summary>
        /// 获取或设置服务器的IP地址
        /// </summary>
        [RollBack(true)]
        public string IP
        {
            get
            {
                return m_IP;
            }
            set
            {
                // The value is stored before the rule check, so an empty IP is kept even when
                // RuleBroken is told it is null or empty.
                m_IP = value;
                RuleBroken("IP", string.IsNullOrEmpty(value), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.IPNull"));
            }
        }

         /// <summary>
        /// 获取或设置服务器的私有IP地址
        /// </summary>
        [RollBack(true)]
        public string PrivateIP
        {
            get
            {
                return m_PrivateIP;
            }
            set
            {
                // Same store-then-check order as IP, using the PrivateIP rule name and message.
                m_PrivateIP = value;
                RuleBroken("PrivateIP", string.IsNullOrEmpty(value), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.PrivateIPNull"));
            }
        }

        /// <summary>
        /// 获取平台设备的IP和端口
        /// </summary>
        public override string Description
        {
            get
            {
                // An empty IP gives an empty description. Otherwise the text is [IP],[Port], with
                // ,[SipPort] appended for a DispatchServer; for example, port 8000 and SIP port
                // 5060 give "[ip],[8000],[5060]".
                if (string.IsNullOrEmpty(IP))
                {
                    return string.Empty;
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("[");
                    sb.Append(this.IP);
                    sb.Append("]");
                    sb.Append(",");
                    sb.Append("[");
                    sb.Append(this.Port);
                    sb.Append("]");
                    if (this is DispatchServer)
                    {
                        sb.Append(",[");
                        sb.Append(this.SipPort);
                        sb.Append("]");
                    }
                    return sb.ToString();
                }
            }
            // Assignments are ignored; the description is always computed from IP, Port and
            // SipPort.
            set
            {
            }
        }

        /// <summary>
        /// 获取服务器的端口号
        /// </summary>
        [RollBack(true)]
        public int Port
        {
            get
            {
                return m_Port;
            }
            set
            {
                m_Port = value;
            }
        }

        /// <summary>
        /// 获取或设置URL
        /// </summary>
        [RollBack(true)]
        public string Url
        {
            get
            {
                return m_Url;
            }
            set
            {
                m_Url = value;
            }
        }

        /// <summary>
        /// 获取该服务器的登录态.
        /// </summary>
        [RollBack(true)]
        public DeviceLoginState LoginState
        {
            get
            {
                return m_LoginState;
            }
            set
            {
                m_LoginState = value;
            }
        }

        #region CPU、内存等安全评阀值

        /// <summary>
        /// CPU安全评估值
        /// </summary>
        [RollBack(true)]
        public int CPUSummit
        {
            get
            {
                return m_CPUSummit;
            }
            set
            {
                m_CPUSummit = value;
            }
        }
        /// <summary>
        /// Mem安全评估值
        /// </summary>
        [RollBack(true)]
        public int MemSummit
        {
            get
            {
                return m_MemSummit;
            }
            set
            {
                m_MemSummit = value;
            }
        }
        /// <summary>
        /// SendUsage安全评估值
        /// </summary>
        [RollBack(true)]
        public int SendSummit
        {
            get
            {
                return m_SendSummit;
            }
            set
            {
                m_SendSummit = value;
            }
        }
        /// <summary>
        /// RecvUsage安全评估值
        /// </summary>
        [RollBack(true)]
        public int RecvSummit
        {
            get
            {
                return m_RecvSummit;
            }
            set
            {
                m_RecvSummit = value;
            }
        }

        /// <summary>
        /// SipPort
        /// </summary>
        [RollBack(true)]
        public int SipPort
        {
            get
            {
                return m_SipPort;
            }
            set
            {
                m_SipPort = value;
            }
        }
        #endregion

        /// <summary>
        /// 获取或设置中间服务器的ID.
        /// </summary>
        protected internal string CenterServerID
        {
            get
            {
                return m_CenterServerID;
            }
            set
            {
                m_CenterServerID = value;
            }
        }

        /// <summary>
        /// 获取该设备的父设备 
        /// 
        /// Tip:由于这个的存在，所以给平台设备添加一个虚拟的中间服务器
        ///     配置在系统中，一旦把设备直接拖到CMS下，就可以取这个virtual服务器的IP
        ///     来取出实时数据和平台设备的状态数据，而不用管父设备是谁。。。
        /// </summary>
        public CenterServer CenterServer
        {
            get
            {
                try
                {
                    // Takes the first MasterRelation in Parents and returns its parent if that
                    // parent is a CenterServer. A parent of another type gives null, and any
                    // exception from the lookup is swallowed and also gives null.
                    CenterServer csr = this.Parents.First<MasterRelation>().ParentDevice as CenterServer;
                    return csr;
                }
                catch
                { }//取消错误日志的提示
                return null;
            }
        }

        #region 异步通信代理.

        /// <summary>
        /// 异步调用代理.
        /// </summary>
        /// <param name="strData">协议.</param>
        /// <param name="data">调用结果.</param>
        /// <returns></returns>
        public int AsyncProcess(string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh)
        {
            // Requests go through the shared proxy tagged with this device's ID; the returned
            // handle is what CancelAsyncProcess expects.
            return DataService.Proxy.AsyncProcess(this.ID, strData, data, eh);
        }

        /// <summary>
        /// 终止异步请求.
        /// </summary>
        /// <param name="hander">通信句柄.</param>
        public void CancelAsyncProcess(int hander)
        {
            DataService.Proxy.CancelAsync(hander);
        }
        #endregion 异步通信代理.

        #region 通信状态.

        /// <summary>
        /// 重载平台设备的获取状态方法.
        /// 这里的ConnectionState是和告警联系在一起的,和服务器的连接性无关
        /// </summary>
        protected override ConnectionState InternalGetConnectionState()
        {
            // Only the exact string "0" means Offline; any other value, including null, means
            // Online. This is reached only when no DisConnect alarm exists and no alarm clear was
            // reported.
            if (this.m_DBState == "0")
            {
                return ConnectionState.Offline;
            }
            else
            {
                return ConnectionState.Online;
            }
        }
        #endregion 通信状态.

        #region 设备属性.
        protected override DataRow InternalInitProperties()
        {
            // The base call must come first. It fetches the row, fills the common fields and
            // throws when no row exists, so the platform columns below are never read from a
            // missing row.
            DataRow dr = base.InternalInitProperties();

            this.DeviceType = (DeviceType)Convert.ToInt32(dr["device_type"].ToString());
            this.CenterServerID = dr["center_server_id"].ToString();
            this.IP = dr["service_addr"].ToString();
            this.PrivateIP = dr["private_service_addr"].ToString();
            this.Port = Convert.ToInt32(dr["service_port"].ToString());
            this.Url = dr["web_page"].ToString();
            this.LoginState = (DeviceLoginState)Convert.ToInt32(dr["login_state"].ToString());
            this.CPUSummit = Convert.ToInt32(dr["iCPUSummit"].ToString());
            this.MemSummit = Convert.ToInt32(dr["iMemSummit"].ToString());
            this.SendSummit = Convert.ToInt32(dr["iSendSummit"].ToString());
            this.RecvSummit = Convert.ToInt32(dr["iRecvSummit"].ToString());
            // sip_port is optional: if the column is absent or holds DBNull, SipPort keeps its
            // previous value, which is 5060 on a fresh object.
            if (dr.Table.Columns.Contains("sip_port") && dr["sip_port"] != DBNull.Value)
            {
                this.SipPort = Convert.ToInt32(dr["sip_port"].ToString());
            }

            return dr;
        }

        /// <summary>
        /// 获取或设置设备的类型，可选值参见DeviceType
        /// </summary>
        [RollBack(true)]
        public DeviceType DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }
        #endregion 设备属性.

        #region 数据库写入.
        /// <summary>
        /// 保存设备.
        /// </summary>
        protected internal override string InternalSave()
        {
            //先调用基类，对路由进行替换，然后再做下面的代码.
            base.InternalSave();

            ProtocolBuilder pb = new ProtocolBuilder("50333");
            ProtocolNode pn = pb.CreateNode("IE_D_PLATFORM_DEVICE_SAVE");
            pn.AddAttribute("device_id", this.ID);
            pn.AddAttribute("device_name", this.Name);
            // Prefers the loaded ParentOffice's ID and falls back to the stored ParentOfficeID
            // when no office object is set.
            if (this.ParentOffice != null)
            {
                pn.AddAttribute("office_id", this.ParentOffice.ID);
            }
            else
            {
                pn.AddAttribute("office_id", this.ParentOfficeID);
            }
            // device_kind is written as the literal 1, matching the DeviceKind the constructor
            // sets.
            pn.AddAttribute("device_kind", 1);
            pn.AddAttribute("device_type", (int)this.DeviceType);
            pn.AddAttribute("device_use_state", (int)(this.DeviceUseState));
            pn.AddAttribute("connect_mode", (int)(this.ConnectMode));
            pn.AddAttribute("device_model", this.DeviceModel);
            pn.AddAttribute("manufacture_id", this.Manufacture.ID);
            // Dates are sent as yyyy-MM-dd, so any time of day is dropped; a purchase time of
            // 14:30 on some day is saved as that day only.
            pn.AddAttribute("purchase_time", this.PurchaseTime.ToString("yyyy-MM-dd"));
            pn.AddAttribute("use_time", this.UseTime.ToString("yyyy-MM-dd"));
            pn.AddAttribute("use_years", this.UseYears.ToString());
            pn.AddAttribute("install_site", this.InstallSite);
            pn.AddAttribute("device_principal", this.Principal);
            pn.AddAttribute("principal_tel", this.PrincipalPhone);
            pn.AddAttribute("principal_email", this.PrincipalEmail);
            pn.AddAttribute("x", this.Location.X);
            pn.AddAttribute("y", this.Location.Y);
            pn.AddAttribute("service_addr", this.IP);
            pn.AddAttribute("private_service_addr", this.PrivateIP);
            pn.AddAttribute("service_port", this.Port);
            // A live CenterServer relation takes precedence; otherwise the ID loaded from
            // center_server_id is sent back unchanged.
            if (this.CenterServer != null)
            {
                pn.AddAttribute("center_server_id", this.CenterServer.ID);
            }
            else
            {
                pn.AddAttribute("center_server_id", this.m_CenterServerID);
            }
            pn.AddAttribute("web_page", this.Url);
            pn.AddAttribute("login_state", (int)(this.LoginState));
            pn.AddAttribute("iCPUSummit", this.CPUSummit);
            pn.AddAttribute("iMemSummit", this.MemSummit);
            pn.AddAttribute("iSendSummit", this.SendSummit);
            pn.AddAttribute("iRecvSummit", this.RecvSummit);
            pn.AddAttribute("sip_port", this.SipPort);
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());

            //如果当前的ID为空.则为新建,新的ID在返回的协议中给出,用该ID来刷新自己在StateWatcherManager中的ID
            if (this.ID == "")
            {
                //获得当前的ID
                string retID = ds.Tables["IE_D_PLATFORM_DEVICE_SAVE_RES"].Rows[0]["device_id"].ToString();
                // The returned device_id is the new ID of a freshly saved device. When it equals
                // the context's CMSID, with both trimmed, and this object is a
                // VirtualCenterServer, the object is installed as
                // ModuleManager.Instance.CenterServer.
                if (retID.Trim() == ModuleManager.Instance.Context.CMSID.Trim())
                {
                    VirtualCenterServer vCenterServer = this as VirtualCenterServer;
                    if (vCenterServer != null)
                    {
                        ModuleManager.Instance.CenterServer = vCenterServer;
                    }
                }
                // New devices return the ID from the reply, while an existing device, whose ID is
                // not empty, gets an empty string from the line below.
                return retID;
            }
            return "";
        }
        #endregion 数据库写入.

        #region 设备删除.
        protected internal override void InternalDelete()
        {
            // 创建协议
            ProtocolBuilder pb = new ProtocolBuilder("50335");
            ProtocolNode pn = pb.CreateNode("IE_D_PLATFORM_DEVICE_DELETE");
            pn.AddAttribute("platform_device_id", this.ID);
            // 发送协议
            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.GetXML());
            // A null reply throws before base.InternalDelete runs, so relations and base state are
            // left untouched when the server returns nothing.
            if (ds == null)
            {
                throw (new TORTAVIAException("删除平台设备失败"));
            }
            // Only after the server delete does Device.InternalDelete unlink this device from its
            // parents' and children's relation collections.
            base.InternalDelete();
        }

        /// <summary>
        /// 重写父类的“删除”方法.
        /// 如果平台设备正在被监控，则不允许删除.
        /// </summary>
        /// <returns></returns>
        public override int Delete()
        {
            // Callers must call StopWatch first; this check runs before any server request is
            // sent.
            if (this.IsWatching)
            {
                throw new TORTAVIAException("正在被监控的设备不能被删除.");
            }
            return base.Delete();
        }
        #endregion 设备删除.

        #region 状态监视者
        public bool IsWatching
        {
            get
            {
                // Watching means only membership in the shared StateWatcherManager<PlatformDevice>
                // list.
                return StateWatcherManager<PlatformDevice>.StateWatcherItems.Contains(this);
            }
        }

        public void StartWatch()
        {
            // Registration happens only once, but StartWatched fires on every call, including when
            // the device was already being watched.
            if (!this.IsWatching)
                StateWatcherManager<PlatformDevice>.StartWatch(this);

            if (m_StartWatched != null)
            {
                m_StartWatched(this, EventArgs.Empty);
            }
        }

        public void StopWatch()
        {
            // Mirrors StartWatch: the device is unregistered only if it is registered, and
            // StopWatched fires on every call.
            if (this.IsWatching)
                StateWatcherManager<PlatformDevice>.StopWatch(this);

            if (m_StopWatched != null)
            {
                m_StopWatched(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 状态更新，即平台设备的运行状态（CPU,MEM等）
        /// </summary>
        public event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// 触发状态更新事件
        /// </summary>
        protected virtual void OnStateChanged()
        {
            // Raised from Proxy_AsyncProcessCompleted after each state reply that does not throw
            // while being parsed, whether it succeeded or carried an error.
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        private EventHandler<EventArgs> m_StartWatched;

        /// <summary>
        /// 被纳入监视范围时触发的事件
        /// </summary>
        public event EventHandler<EventArgs> StartWatched
        {
            add { m_StartWatched += value; }
            remove { m_StartWatched -= value; }
        }

        private EventHandler<EventArgs> m_StopWatched;

        /// <summary>
        /// 被移除监视范围时触发的事件
        /// </summary>
        public event EventHandler<EventArgs> StopWatched
        {
            add { m_StopWatched += value; }
            remove { m_StopWatched -= value; }
        }
        #endregion 状态监视者

        #region ITimerTriggerStateWatcher 成员
        
        void ITimerTriggerStateWatcher.Trigger()
        {
            // 保存上一次的通信时间

            int oldTime = DataService.Proxy.TimeOut;
            // The proxy timeout is set to 4 while the request is built and sent, and the saved
            // value is restored in finally, even if building or sending throws.
            try
            {
                // 定义超时时间
                DataService.Proxy.TimeOut = 4;

                // 创建查询CenterServer的转发状态.
                ProtocolBuilder pb = new ProtocolBuilder("55127");
                ProtocolNode pn = pb.CreateNode("IE_SERVER");
                pn.AddAttribute("id", this.ID);                
                // Passing this as the user state is what lets the completion handler's UserState
                // check succeed.
                this.AsyncProcess(pb.GetXML(), this, Proxy_AsyncProcessCompleted);
            }
            finally
            {
                DataService.Proxy.TimeOut = oldTime;
            }
        }

        void Proxy_AsyncProcessCompleted(object sender, AsyncProcessCompletedEventArgs e)
        {
            /**
             * 由于在后台线程中运行本方法，而且对集合进行的计数的操作，因此需要加锁.
             * **/
            lock (ModuleManager.Instance)
            {
                // The whole handler runs under a lock on ModuleManager.Instance, so the readings
                // are written onto this device and StateChanged is raised while that lock is held.
                try
                {
                    PlatformDevice sw = e.UserState as PlatformDevice;
                    if (sw != null)
                    {
                        if (e.Error == null)
                        {
                            //解析与填充对象属性

                            DataTable dt = e.DataSet.Tables["State"];
                            // Only the first row of the State table is read. Each exception flag
                            // is true only when its trimmed text is "1"; any other value gives
                            // false.
                            DataTime = Convert.ToDateTime(dt.Rows[0]["Time"].ToString());
                            HasCPUException = dt.Rows[0]["Exception_CPU"].ToString().Trim() == "1";
                            HasMemException = dt.Rows[0]["Exception_Mem"].ToString().Trim() == "1";
                            HasNetDownUsageException = dt.Rows[0]["Exception_NetDownUsage"].ToString().Trim() == "1";
                            HasNetUpUsageException = dt.Rows[0]["Exception_NetUpUsage"].ToString().Trim() == "1";
                            State_CPU = Convert.ToInt32(dt.Rows[0]["State_CPU"].ToString());
                            State_Mem = Convert.ToInt32(dt.Rows[0]["State_Mem"].ToString());
                            // Integer division by 1000 truncates, so 2500 becomes 2 and 999
                            // becomes 0.
                            Net_Down_Usage = Convert.ToInt32(dt.Rows[0]["Net_Down_Usage"].ToString()) / 1000;
                            Net_Up_Usage = Convert.ToInt32(dt.Rows[0]["Net_Up_Usage"].ToString()) / 1000;
                            Net_Delay = Convert.ToInt32(dt.Rows[0]["Net_Delay"].ToString());
                        }
                        else
                        {
                            // On error the previous readings are kept, but StateChanged still
                            // fires below, so listeners also hear about the failed poll.
                            LoggingService.Error("平台设备的Proxy_AsyncProcessCompleted函数报错", e.Error);
                        }

                        //发生改变之后再触发事件，将是否能连接到服务器的标记和状态都放在这个事件.
                        //这样在接受到通信状态的改变时通知所有的监听者状态信息已经更改
                        this.OnStateChanged();
                    }
                }
                catch (Exception ee)
                {
                    // A missing table or column, or an unparsable value, lands here. Because it
                    // throws before OnStateChanged, no event is raised for that reply.
                    LoggingService.Debug(ee);
                }
            }
        }
        
        #endregion

        #region CenterServer相关状态信息

        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime DataTime
        {
            // Holds the Time value from the last successful state reply and stays
            // default(DateTime) until one arrives.
            get { return m_DataTime; }
            internal set { m_DataTime = value; }
        }

        /// <summary>
        /// CheckType：1、2 CPU状况、内存状况
        /// HasException：出现异常，1、出现 0、没有.
        /// </summary>
        public bool HasCPUException
        {
            get { return m_HasCPUException; }
            internal set { m_HasCPUException = value; }
        }
        /// <summary>
        /// 判断是否有内存异常.
        /// </summary>
        public bool HasMemException
        {
            get { return m_HasMemException; }
            internal set { m_HasMemException = value; }
        }
        /// <summary>
        /// 判断是否有外网流量下载异常.
        /// </summary>
        public bool HasNetDownUsageException
        {
            get { return m_HasNetDownUsageException; }
            internal set { m_HasNetDownUsageException = value; }
        }
        /// <summary>
        /// 判断是否有外网流量上传异常. 
        /// </summary>
        public bool HasNetUpUsageException
        {
            get { return m_HasNetUpUsageException; }
            internal set { m_HasNetUpUsageException = value; }
        }

        /// <summary>
        /// 当前延时,单位:毫秒
        /// </summary>
        public int Net_Delay
        {
            get { return m_Net_Delay; }
            set { m_Net_Delay = value; }
        }

        /// <summary>
        /// 得到通讯载荷大小,单位:K
        /// </summary>
        public int Net_Down_Usage
        {
            // Holds the reply's Net_Down_Usage after integer division by 1000.
            get { return m_Net_Down_Usage; }
            set { m_Net_Down_Usage = value; }
        }

        /// <summary>
        /// 上传载荷大小,单位:K
        /// </summary>
        public int Net_Up_Usage
        {
            get { return m_Net_Up_Usage; }
            set { m_Net_Up_Usage = value; }
        }
        /// <summary>
        /// CPU占用率
        /// </summary>
        public int State_CPU
        {
            get { return m_State_CPU; }
            set { m_State_CPU = value; }
        }
        /// <summary>
        /// 内存占用率
        /// </summary>
        public int State_Mem
        {
            get { return m_State_Mem; }
            set { m_State_Mem = value; }
        }

        /// <summary>
        /// All readings keep their defaults, zero or false, until the first successful state reply.
        /// </summary>
        private DateTime m_DataTime;

        //以下为监控属性
        private bool m_HasCPUException;
        private bool m_HasMemException;
        private bool m_HasNetDownUsageException;
        private bool m_HasNetUpUsageException;
        private int m_Net_Delay;
        private int m_Net_Down_Usage;
        private int m_Net_Up_Usage;
        private int m_State_CPU;
        private int m_State_Mem;
        #endregion

        #region IPingable 成员

        /// <summary>
        /// 向服务器发送ping命令
        /// </summary>
        public void Ping()
        {
            // Delegates entirely to PingService, passing this device.
            PingService.Ping(this);
        }

        private void PingReturn(object sender, AsyncProcessCompletedEventArgs e)
        {
            // The raw reply protocol is logged before the error check; an error is shown to the
            // user through MessageService.
            LoggingService.Info(e.Protocol);
            if (e.Error == null)
            {
                DataSet ds = new DataSet();
                System.IO.StringReader protocol = new System.IO.StringReader(e.Protocol);
                ds.ReadXml(protocol);
            }
            else
            {
                MessageService.ShowError(e.Error.Message);
            }
        }

        #endregion

        /// <summary>
        /// 设备的登录状态
        /// </summary>
        public enum DeviceLoginState
        {
            /// <summary>
            /// 登录
            /// </summary>
            Login=1,
            /// <summary>
            /// 未登录
            /// </summary>
            Logout=2,
        }
    }
}
