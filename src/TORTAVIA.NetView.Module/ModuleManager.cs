/*
 * Acts as the client's single coordinator for the login session, cached device data and server
 * callbacks. Login runs PreLogin, builds the local route and calls InternalLogin. InternalLogin
 * runs an ordered list of loaders through LoadDevice and then registers callback handlers.
 * AfterLogined marks the session as logged in, and the Logined event fires last. While logged in,
 * Proxy_CallBack parses each pushed message into a DataSet and hands it to every handler in
 * CallbackProtocolList whose ID matches the message type; those handlers update the alarm pool and
 * the announcement list and raise the manager's events. Logout and LoginFataled undo this: they
 * unhook the callbacks, save settings and null the lazily built caches so that the next login
 * rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Data;
using System.IO;
using System.Xml;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using System.Windows.Forms;
using System.Collections ;
using System.Reflection;
using System.Threading;
using System.Timers;

namespace TORTAVIA.NetView.Module
{
    public partial class ModuleManager
    {
        /// <summary>
        /// Signature shared by every callback handler; it receives the whole parsed message,
        /// including its Header table.
        /// </summary>
        internal delegate void ProcessProtocol(DataSet ds);

        /// <summary>
        /// Pairs a protocol ID with the handler that Proxy_CallBack invokes when a pushed message
        /// carries that ID.
        /// </summary>
        private class ProtocolMap
        {
            private string m_ID;
            private ProcessProtocol m_Delegate;
            public string ID { get { return m_ID; } }
            public ProcessProtocol Delegate { get { return m_Delegate; } }

            public ProtocolMap(string id, ProcessProtocol ppDelegate)
            {
                // The ID is trimmed because Proxy_CallBack compares it with the trimmed
                // Message_Type value, so " 55003" registers the same as "55003"; a null id throws
                // here on Trim.
                this.m_ID = id.Trim();
                m_Delegate = ppDelegate;
            }

        }
        /// <summary>
        /// Read through RootOffice and set to null by both Logout and LoginFataled.
        /// </summary>
        internal Office m_RootOffice = null;
        #region
        /// <summary>
        /// Built lazily by Offices and dropped on logout or failed login, so each session starts
        /// with an empty collection.
        /// </summary>
        IDNameCollection<Office> m_Offices = null;

        /// <summary>
        /// 本地的mo集合
        /// </summary>
        internal IDNameCollection<Office> Offices
        {
            get
            {
                // The collection is created only while the state is not Logout, so while logged
                // out with no cache this getter returns null rather than an empty collection.
                if (m_Offices == null && Context.LoginState != LoginState.Logout)
                    m_Offices = new IDNameCollection<Office>();
                return m_Offices;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Both category caches survive until Logout nulls them or the AllCategories setter
        /// replaces the full list.
        /// </summary>
        IDNameCollection<Category> m_AllCategories = null;
        IDNameCollection<Category> m_Categories = null;
        internal IDNameCollection<Category> AllCategories
        {
            set { this.m_AllCategories = value; }
            get
            {
                // The collection is cached even when the server returns no data, so an empty
                // result is not retried until the cache is reset.
                if (m_AllCategories == null)
                {
                    m_AllCategories = new IDNameCollection<Category>();

                    #region
                    LoggingService.Debug("载入设备类别......");

                    // Sends protocol 50229 synchronously through the data proxy and reads the
                    // reply table IE_MONITOR_CATEGORY_LOAD_RES.
                    ProtocolBuilder protocol = new ProtocolBuilder("50229");
                    DataSet dsData = DataService.Proxy.ProcessToDataSet(protocol.GetXML());
                    if (dsData != null)
                    {
                        DataTable table = dsData.Tables["IE_MONITOR_CATEGORY_LOAD_RES"];
                        if (table != null)
                        {
                            Category category;
                            // First pass: one Category per row, holding its parent only as an ID
                            // string.
                            foreach (DataRow dr in table.Rows)
                            {
                                category = new Category();
                                category.ID = dr["category_id"].ToString();
                                category.Name = dr["monitor_category"].ToString();
                                category.ParentCategoryID = dr["parent_id"].ToString();
                                m_AllCategories.Add(category);
                            }
                            // Second pass resolves Parent from ParentCategoryID by indexing the
                            // same collection; it must wait until every row is added, because a
                            // parent row may come after its child.
                            foreach (Category item in m_AllCategories)
                            {
                                item.Parent = m_AllCategories[item.ParentCategoryID];
                            }
                        }
                    }
                    #endregion
                }
                return
                    m_AllCategories;
            }
        }

        /// <summary>
        /// Top-level categories only, taken from AllCategories, which loads first if it is not
        /// cached yet.
        /// </summary>
        public IDNameCollection<Category> Categories
        {
            get
            {
                if (m_Categories == null)
                {
                    m_Categories = new IDNameCollection<Category>();
                    foreach (Category category in AllCategories)
                    {
                        // A category whose Parent lookup left null is treated as a root; child
                        // categories are reached through their parents.
                        if (category.Parent == null)
                        {
                            m_Categories.Add(category);
                        }
                    }
                }
                return
                    m_Categories;
            }
        }
        #endregion

        #region
 

        #region
        /// <summary>
        /// Returns every item of type T across all offices.
        /// </summary>
        internal IDNameCollection<T> GetAllItems<T>() where T : SubItem
        {
            if (typeof(T) == typeof(Office))
            {
                // For Office the live Offices collection itself is returned, so changes made by
                // the caller affect the manager's cache.
                return Instance.Offices as IDNameCollection<T>;
            }
            else
            {
                // For other types a new collection is built on every call by enumerating each
                // office's items of type T; callers such as the callback handlers therefore
                // rebuild it for each message they process.
                IDNameCollection<T> list = new IDNameCollection<T>();
                IEnumerable<T> ienmItems;
                foreach (Office office in Offices)
                {
                    ienmItems = office.Items.GetEnumerator<T>();
                    foreach (T item in ienmItems)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
        }
        #endregion

        #region 加密
        /// <summary>
        /// Returns the MD5 hash of pw as a 32-character lowercase hex string.
        /// </summary>
        public static string Encrypt(string pw)
        {
            // The bytes depend on the system's default ANSI code page, so non-ASCII input can hash
            // differently on machines with different regional settings.
            byte[] ba = System.Text.Encoding.Default.GetBytes(pw);
            
            ba = new MD5CryptoServiceProvider().ComputeHash(ba);

            string ss = "";
            // Each byte becomes lowercase hex padded to two digits; for example 0x0A gives "a",
            // then "0a", and 0xFF gives "ff".
            for (int i = 0; i < ba.Length; i++)
                ss += ba[i].ToString("x").PadLeft(2, '0');

            return ss;
        }
        #endregion
 

        #endregion

        #region
        public event EventHandler<ItemCreatingEventArgs> ItemCreating;
        /// <summary>
        /// Each On… method below raises its event only when at least one handler is attached; with
        /// none attached the call does nothing.
        /// </summary>
        internal virtual void OnItemCreating(ItemCreatingEventArgs e)
        {
            if (ItemCreating != null)
            {
                ItemCreating(this, e);
            }
        }

        public event EventHandler<ItemEventArgs> ItemCreated;
        protected internal virtual void OnItemCreated(ItemEventArgs e)
        {
            if (ItemCreated != null)
            {
                ItemCreated(this, e);
            }
        }

        public event EventHandler<ItemDeletingEventArgs> ItemDeleting;
        protected internal virtual void OnItemDeleting(ItemDeletingEventArgs e)
        {
            if (ItemDeleting != null)
            {
                ItemDeleting(this, e);
            }
        }
        public event EventHandler<ItemEventArgs> ItemDeleted;
        protected internal virtual void OnItemDeleted(ItemEventArgs e)
        {
            if (ItemDeleted != null)
            {
                ItemDeleted(this, e);
            }
        }

        public event EventHandler<ItemEventArgs> ItemUpdated;
        protected internal virtual void OnItemUpdated(ItemEventArgs e)
        {
            if (ItemUpdated != null)
            {
                ItemUpdated(this, e);
            }
        }

        /// <summary>
        /// Unlike most raisers here this one is not virtual, so derived managers cannot intercept
        /// parent-office changes.
        /// </summary>
        public event EventHandler<EntityEventArgs<IParentOfficeChangeable>> ParentOfficeChanged;
        protected internal void OnParentOfficeChanged(EntityEventArgs<IParentOfficeChangeable> e)
        {
            if (ParentOfficeChanged != null)
            {
                ParentOfficeChanged(this, e);
            }
        }

        public event EventHandler<ConnStateEventArgs> ConnStateChange;
        protected internal virtual void OnConnStateChange(ConnStateEventArgs e)
        {
            if (ConnStateChange != null)
            {
                ConnStateChange(this, e);
            }
        }

        public event EventHandler<ConnStateEventArgs> DBConnStateChange;
        protected internal virtual void OnDBConnStateChange(ConnStateEventArgs e)
        {
            if (DBConnStateChange != null)
            {
                DBConnStateChange(this, e);
            }
        }

        public event EventHandler<AlarmEventArgs> AlarmAffirmed;
        protected internal virtual void OnAlarmAffirmed(AlarmEventArgs e)
        {
            if (AlarmAffirmed != null)
            {
                AlarmAffirmed(this, e);
            }
        }

        public event EventHandler<AlarmEventArgs> AlarmRaised;
        protected internal virtual void OnAlarmRaised(AlarmEventArgs e)
        {
            if (AlarmRaised != null)
            {
                AlarmRaised(this, e);
            }
        }

        public event EventHandler<AnnunciateEventArgs> AnnunciateRaised;
        public virtual void OnAnnunciatorRaised(AnnunciateEventArgs e)
        {
            if (AnnunciateRaised != null)
            {
                AnnunciateRaised(this, e);
            }
        }

        public event EventHandler<AnnunciateEventArgs> AnnunciateAffirmed;
        protected internal virtual void OnAnnunciateAffirmed(AnnunciateEventArgs e)
        {
            if (AnnunciateAffirmed != null)
            {
                AnnunciateAffirmed(this, e);
            }
        }

        public event EventHandler<AnnunciateEventArgs> AnnunciateAffirmedbyOthers;
        protected internal virtual void OnAnnunciateAffirmedbyOthers(AnnunciateEventArgs e)
        {
            if (AnnunciateAffirmedbyOthers != null)
            {
                AnnunciateAffirmedbyOthers(this, e);
            }
        }

        /// <summary>
        /// AlarmSynchronized has no On… method; Protocol51417 raises it directly from a local copy
        /// of the handler list.
        /// </summary>
        public event EventHandler<AlarmSynchronizationEventArgs> AlarmSynchronized;

        public event EventHandler<ConnectionStateEventArgs> DeviceDisConnected;
        protected internal virtual void OnDeviceDisConnected(ConnectionStateEventArgs e)
        {
            if (DeviceDisConnected != null)
            {
                DeviceDisConnected(this, e);
            }
        }

        public event EventHandler<BussinessErrorEventArgs> BussinessError;
        protected internal virtual void OnBussinessError(BussinessErrorEventArgs e)
        {
            if (BussinessError != null)
            {
                BussinessError(this, e);
            }
        }

        /// <summary>
        /// Loading, LoadPercent and Loaded bracket LoadDevice: Loading at 0, LoadPercent once per
        /// loader, then Loaded at 100, which is raised even when a loader fails.
        /// </summary>
        public event EventHandler<LoadEventArgs> Loading;
        protected virtual void OnLoading(LoadEventArgs e)
        {
            if (Loading != null)
            {
                Loading(this, e);
            }
        }
        public event EventHandler<LoadEventArgs> LoadPercent;
        public virtual void OnLoadPercent(LoadEventArgs e)
        {
            if (LoadPercent != null)
            {
                LoadPercent(this, e);
            }
        }


        public event EventHandler<LoadEventArgs> Loaded;
        protected virtual void OnLoaded(LoadEventArgs e)
        {
            if (Loaded != null)
            {
                Loaded(this, e);
            }
        }

        public event EventHandler<EventArgs> Logined;
        protected virtual void OnLogined(EventArgs e)
        {
            if (Logined != null)
            {
                Logined(this, e);
            }
        }

        public event EventHandler<EventArgs> Logouted;
        /// <summary>
        /// The alarm pool is emptied before Logouted is raised, so handlers already see an empty
        /// pool.
        /// </summary>
        protected virtual void OnLogouted(EventArgs e)
        {
            #region 清除登陆信息
            
            AlarmPoolService.Instance.Dispose();    //清空告警数据池
            #endregion

            if (Logouted != null)
            {
                Logouted(this, e);
            }
        }

        /// <summary>
        /// 注销之前触发，处理者可以取消注销（Cancel），或说明已经提示过用户（BeenPopuped）
        /// </summary>
        public event EventHandler<LogoutingEventArgs> Logouting;
        /// <summary>
        /// Raises Logouting and returns the arguments, which start as false; it changes no state
        /// itself, so the caller reads the result and decides whether to call Logout.
        /// </summary>
        public LogoutingEventArgs DoPreLogout()
        {
            LogoutingEventArgs e = new LogoutingEventArgs(false);
            if (Logouting != null)
            {
                Logouting(this, e);
            }
            return e;
        }

        /// <summary>
        /// 某个路由的设备刷新后触发
        /// </summary>
        public event EventHandler<RouteEventArgs> RouteDeviceRefrsh;
        protected internal virtual void OnRouteDeviceRefrsh(RouteEventArgs e)
        {
            if (RouteDeviceRefrsh != null)
            {
                RouteDeviceRefrsh(this, e);
            }
        }

        public event EventHandler<EventArgs> FilterRefreshed;
        internal void OnFilterRefreshed()
        {
            if (FilterRefreshed != null)
            {
                FilterRefreshed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region protocol callback

        /// <summary>
        /// Maps protocol IDs to handlers. Several entries may share an ID, and Proxy_CallBack
        /// invokes every match in list order.
        /// </summary>
        IList<ProtocolMap> CallbackProtocolList = new List<ProtocolMap>();

        #endregion
        #region
 

        public Office RootOffice
        {
            get
            {
                return this.m_RootOffice;
            }
        }
        static ModuleManager m_Instance = null;
        /// <summary>
        /// Created lazily on first access; the constructor is protected, so this property is how
        /// other code obtains the manager.
        /// </summary>
        public static ModuleManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ModuleManager();
                }
                return m_Instance;
            }
        }

        CodonManager m_CodonManager;
        /// <summary>
        /// 命令字集管理类
        /// </summary>
        public CodonManager CodonManager
        {
            get { return m_CodonManager; }
            set { m_CodonManager = value; }
        }
        /// <summary>
        /// Runs before the first use of ModuleManager, so authority data is loaded from the config
        /// and data directories before any permission check in login or loading.
        /// </summary>
        static ModuleManager()
        {
            AuthorityService.InitializeService(FileUtility.Combine(ICSharpCode.Core.PropertyService.ConfigDirectory, "Authority"), ICSharpCode.Core.PropertyService.DataDirectory,  "Authorities");
            AuthorityService.Load();
          
        }

        /// <summary>
        /// The codon manager is created and enabled here, so CodonManager is non-null from the
        /// start unless a caller replaces it through the setter.
        /// </summary>
        protected ModuleManager()
        {
            m_CodonManager = new CodonManager();
            m_CodonManager.EnableCodonManager(true);
        }
        #endregion


        #region 服务器节点相关属性
        VirtualCenterServer m_CenterServer;
        bool m_IsControlContestSystem;

        /// <summary>
        /// 服务器节点对象。
        /// </summary>
        public VirtualCenterServer CenterServer
        {
            get
            {
                return this.m_CenterServer;
            }
            set
            {
                m_CenterServer = value;
            }
        }

        /// <summary>
        /// 配置时获取一些添加设备信息
        /// </summary>
        public bool IsControlContestSystem
        {
            get { return m_IsControlContestSystem; }
            internal set { m_IsControlContestSystem = value; }
        } 
        #endregion

        #region 管理器上下文

        /// <summary>
        /// Created on first access and never reset in this file; LoginState lives here and drives
        /// most guards in the login and logout paths.
        /// </summary>
        ModuleContext m_Context = null;
        /// <summary>
        /// 管理器上下文
        /// </summary>
        public ModuleContext Context
        {
            get
            {
                if (m_Context == null)
                {
                    m_Context = new ModuleContext();
                }
                return m_Context;
            }
        }

        #endregion

        #region 告警对象集合
        /// <summary>
        /// Both alarm caches are recreated on the next access after Logout or LoginFataled sets
        /// them to null.
        /// </summary>
        AlarmCollection m_Alarms = null;
        /// <summary>
        /// 告警对象集合。
        /// </summary>
        public AlarmCollection Alarms
        {
            get
            {
                if (m_Alarms == null)
                {
                    m_Alarms = new AlarmCollection();
                }
                return m_Alarms;
            }
        }

        AnnunciateCollection m_AnnunciateList = null;
        public AnnunciateCollection AnnunciateList
        {
            get
            {
                if (m_AnnunciateList == null)
                {
                    m_AnnunciateList = new AnnunciateCollection();
                }
                return m_AnnunciateList;
            }
        }
        #endregion

        #region
        /// <summary>
        /// 根据指定的参数登录服务器。
        /// </summary>
        /// <param name="username">用户名。</param>
        /// <param name="password">密码。</param>
        public void Login(string username, string password)
        {
            this.Login(username, password, null);
        }

        /// <summary>
        /// 根据指定的参数登录服务器。
        /// </summary>
        /// <param name="username">用户名。</param>
        /// <param name="password">密码。</param>
        /// <param name="verifyLoginInfo">验证用户登录信息的对象实例。</param>
        public void Login(string username, string password, IVerifyLoginInfo verifyLoginInfo)
        {
            // Order matters: PreLogin claims the session and checks credentials, the local route
            // must exist before InternalLogin loads its devices, and Logined fires only after
            // AfterLogined sets the state to Logined.
            try
            {
                //校验是否登陆过
                this.PreLogin(username, password, verifyLoginInfo);

                CreateLocalRoute();

                this.InternalLogin();
                this.AfterLogined();
                this.OnLogined(System.EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // A LoginAgain error means another session is already active, so state is not
                // rolled back; doing so would end that session. Every other failure resets through
                // LoginFataled.
                TORTAVIAException loginEx = ex as TORTAVIAException;
                if (loginEx == null || loginEx.ExceptionID != TORTAVIAException.LoginAgain)
                {
                    LoginFataled();
                }
                ICSharpCode.Core.LoggingService.Error("登录发生异常...", ex);
                // The bare throw rethrows the original exception with its stack trace, so the
                // caller of Login still sees the failure.
                throw ;
            }

        }


        #region 路由对象集合

        /// <summary>
        /// Emptied on logout by nulling the field; the next access creates a fresh collection,
        /// which CreateLocalRoute then fills.
        /// </summary>
        RouteCollection m_RouteCollection = null;
        public RouteCollection RouteCollection
        {
            get
            {
                if (m_RouteCollection == null)
                {
                    m_RouteCollection = new RouteCollection();
                }
                return m_RouteCollection;
            }
        }

        Route m_LocalRoute;
        public Route LocalRoute
        {
            get
            {
                return m_LocalRoute;
            }
        }
        /// <summary>
        /// Adds the route's direct children to RouteCollection; grandchildren are not walked.
        /// </summary>
        private void LoadRouteInformation(Route route)
        {
            
            // When logged out the method returns at once and adds nothing.
            if (Context.LoginState == LoginState.Logout)
            {
                return;
            }
            if (route.ChildrenRoutes != null)
            {
                foreach (Route child in route.ChildrenRoutes)
                {
                    RouteCollection.Add(child);
                }
            }
        }


        #endregion
        /// <summary>
        /// 如果登陆失败，则还原状态
        /// </summary>
        private void LoginFataled()
        {
            #region 清除登陆信息
            
            // Rollback after a failed login: empties the alarm pool, sets the state back to Logout
            // and drops the session caches so that a retry starts from scratch.
            AlarmPoolService.Instance.Dispose();    //清空告警数据池

            Context.LoginState =  LoginState.Logout ;
            m_Alarms = null;
            m_AnnunciateList = null;
            m_RouteCollection = null;
            this.UnInitializeCallBackHandler();
            m_CenterServer = null;
            m_RootOffice = null;
            m_Offices = null;
            m_LocalRoute = null;
            // Cached sub-item types are cleared here as well, so the next login rebuilds them.
            Office.SubItemTypes.Clear();

            //清除代理缓存
            DataService.ClearProxy();
            // The proxy cache is cleared before the principal is logged out, so no cached proxy
            // keeps the failed session.
            Principal.Logout();
            #endregion


        }

        /// <summary>
        /// Finishes a login once devices and callbacks are in place; both Login and
        /// InternalAsyncLogin call it after InternalLogin.
        /// </summary>
        private void AfterLogined()
        {
            // The state is set to Logined before the add-in commands run, so those commands
            // already see a logged-in manager.
            Context.LoginState = LoginState.Logined;

            //读取告警联动配置
            AlarmLinkageDataModuleManager.Instance.Read();

            //执行外部登入后的命令
            foreach (ICSharpCode.Core.ICommand command in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/Login/Logined", null, false))
            {
                // Each add-in command runs in its own try block; a failing command is logged as a
                // warning and the others still run, so login does not fail because of them.
                if (command != null)
                {
                    try
                    {
                        command.Run();
                    }
                    catch (Exception innerEx)
                    {
                        LoggingService.Warn(innerEx);
                    }
                }
            }
            LoggingService.Info("登录完成......");
        }

        /// <summary>
        /// Shared first step of Login and AsyncLogin. It runs on the caller's thread, so its
        /// exceptions always reach the caller directly.
        /// </summary>
        private void PreLogin(string username, string password, IVerifyLoginInfo verifyLoginInfo)
        {
            //检验是否登录过
            if (Context.LoginState != LoginState.Logout)
            {
                // Thrown with the LoginAgain ID so that Login can tell a repeated login from a
                // real failure and skip the rollback.
                TORTAVIAException logEx = new TORTAVIAException("已经登陆.");
                logEx.ExceptionID = TORTAVIAException.LoginAgain;
                throw logEx;
            }

            ICSharpCode.Core.LoggingService.Info("开始登录...");
            // Logining is set before credentials are checked, which also makes a second concurrent
            // call fail the already-logged-in test above.
            Context.LoginState = LoginState.Logining;
            //检验登录用户
            if (!Principal.Login(username, password, verifyLoginInfo))
            {
                throw new TORTAVIAException("未知的用户类型,登录失败.");
            }
        }

        /// <summary>
        /// 异步登入
        /// </summary>
        public void AsyncLogin(string username, string password, IVerifyLoginInfo verifyLoginInfo)
        {
            // Only PreLogin runs on the calling thread; route creation, device loading and
            // AfterLogined run on a background thread, so the process can exit without waiting for
            // them.
            this.PreLogin(username, password, verifyLoginInfo);
            Thread asyncThread = new Thread(InternalAsyncLogin);
            asyncThread.IsBackground = true;
            asyncThread.Start();
        }

        /// <summary>
        /// 建立登录服务器的本地路由，并载入其下级路由。
        /// </summary>
        private void CreateLocalRoute()
        {
            // The local route is named after Context.RouteName and marked SELF; LoadDevice uses
            // SELF to add the server-only loaders.
            m_LocalRoute = new Route();
            m_LocalRoute.DomainName = Context.RouteName;
            m_LocalRoute.CmsType = CmsRelation.SELF;
            // The route is added to RouteCollection before Refresh and InitSubRoute run, so it is
            // already registered while it loads its sub-routes.
            RouteCollection.Add(m_LocalRoute);
            m_LocalRoute.Refresh();
            m_LocalRoute.InitSubRoute();
        }

        /// <summary>
        /// 异步登陆
        /// </summary>
        protected internal void InternalAsyncLogin()
        {
            // Same steps as Login after PreLogin, but a failure here is only logged and rolled
            // back, because no caller is waiting to receive the exception.
            try
            {
                CreateLocalRoute();

                this.InternalLogin();
                this.AfterLogined();
                this.OnLogined(System.EventArgs.Empty);
            }
            catch (Exception ex)
            {
                this.LoginFataled();
                ICSharpCode.Core.LoggingService.Error("登录发生异常...", ex);
            }
        }

        /// <summary>
        /// Does nothing unless the state is Logined; every exception is logged, so Logout never
        /// throws to its caller.
        /// </summary>
        public virtual void Logout()
        {
            try
            {
                if (Context.LoginState == LoginState.Logined)
                {
                    LoggingService.Info("开始注销......");

                    // Sessions on neighbour routes are ended first, through the local route's
                    // session information.
                    foreach (Route child in m_LocalRoute.NeighborRoutes)
                    {
                        if (child.CmsType == CmsRelation.NEIGHBOR)
                        {
                            DataService.Proxy.TerminateSessionMultiLevel(child.LoginID, child.RoutePath);
                        }
                    }
                    #region 需要制定把设备置为停止监视，以防止服务器空向量的发送

                    // Callbacks are unhooked before device watching stops, so no pushed message is
                    // dispatched into state that is being torn down.
                    this.UnInitializeCallBackHandler();
                    IStateWatcher wather;
                    foreach (Office office in Offices)
                    {
                        foreach (SubItem item in office.Items)
                        {
                            wather = item as IStateWatcher;
                            if (wather != null)
                            {
                                if (wather.IsWatching)
                                {
                                    wather.StopWatch();
                                }
                            }
                        }
                    }
                    #endregion

                    // Logoutting marks the teardown; the Logout state is set only at the end of
                    // the finally block.
                    Context.LoginState = LoginState.Logoutting;

                    // The try/finally ensures that settings are saved and caches are cleared even
                    // when a Logouted handler throws.
                    try
                    {
                        this.OnLogouted(System.EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        ICSharpCode.Core.LoggingService.Error(ex);
                    }
                    finally
                    {
                        // 获取过滤器并保存
                        ModuleManager.Instance.Alarms.Filter.Save();

                        // The alarm filter is saved above through the Alarms property before
                        // m_Alarms is nulled below; in the other order the getter would create a
                        // new collection and save an empty filter.
                        Instance.Context.User.PropertyService.Save();


                        Manufacture.ClearData();

                        //清除录像设备缓存
                        EncoderDevice.EncoderDeviceType.ClearData();

                        #region  清空缓存
                        // The category caches are cleared here as well, unlike in LoginFataled, so
                        // the next session reloads the category tree from the server.
                        m_Alarms = null;
                        m_AnnunciateList = null;
                        m_CenterServer = null;
                        m_RootOffice = null;
                        m_Offices = null;
                        m_AllCategories = null;
                        m_Categories = null;
                        m_RouteCollection = null;
                        m_LocalRoute = null;
                        #endregion

                        #region 清除告警池

                        // The pool has already been disposed in OnLogouted; it is disposed again
                        // here because that call may have failed.
                        AlarmPoolService.Instance.Dispose();    //清空告警数据池
                        #endregion

                        Office.SubItemTypes.Clear();    //清空缓存的子类型
                        // Logout is set only after all caches are cleared, so a new login cannot
                        // begin while stale data is still present.
                        Context.LoginState = LoginState.Logout;

                        Principal.Logout();
                    }
                    
                    LoggingService.Info("注销成功......");
                }
            }
            catch (Exception ex)
            {
                // An exception in the neighbour-session or watcher steps ends up here and skips
                // the whole finally block; in that case the state is not reset.
                LoggingService.Error("注销发生异常......");
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// 真正的登陆
        /// </summary>
        protected internal int InternalLogin()
        {
            // Devices load only while a login is in progress; the method always returns 0.
            if (Context.LoginState != LoginState.Logout)
            {
                LoadDevice(m_LocalRoute);
            }
            // Handlers are registered only after loading has finished, so callbacks arrive against
            // fully loaded offices and devices.
            InitializeCallBackHandler();
            return 0;
        }
        /// <summary>
        /// 载入指定路由的设备信息
        /// </summary>
        /// <param name="route"></param>
        public void LoadDevice(Route route)
        {
            // The Loading event is raised at 0% and Application.DoEvents runs so that the UI can
            // repaint before the long synchronous load.
            LoadEventArgs eventLoad = new LoadEventArgs(0);
            this.OnLoading(eventLoad);

            Application.DoEvents();

            //在刚登陆时，将默认超时时间设置为60秒，避免因超时问题而载入失败
            DataService.Proxy.TimeOut = 60;

            // The finally block restores the 15-second proxy timeout, loads the alarm pool for the
            // local route and raises Loaded, whether the loaders succeed or fail.
            try
            {
                // Loaders run in the order they are added; user properties and offices come first,
                // so that the device loaders after them have offices to attach to.
                IList<ILoginLoader> lstLoginLoader = new List<ILoginLoader>();

                lstLoginLoader.Add(new UserPropertyServiceLoader());
                //初始化mo和object结构加载器
                lstLoginLoader.Add(new OfficeLoginLoader(route));

                // Platform devices load only with the matching permission; for a SELF route the
                // center-server details are loaded as well.
                if (AuthorityService.HasPermission("Zxvnms.Devices.LoadPlatformDevices"))
                {
                    lstLoginLoader.Add(new PlatformDeviceLoginLoader(route));
                }
                if (route.CmsType == CmsRelation.SELF)
                {
                    lstLoginLoader.Add(new CenterServerDetailLoginLoader());
                }
                // When the ManagerMini setting is true, all the device loaders in this block are
                // skipped.
                if (!ICSharpCode.Core.PropertyService.Get<bool>("ManagerMini", false))
                {
                    //编码器设备加载器
                    lstLoginLoader.Add(new EncoderDeviceLoginLoader(route));
                    //摄像头设备加载器
                    lstLoginLoader.Add(new CameraDevicesLoginLoader(route));
                    //子系统sdi数据采集设备加载器
                    lstLoginLoader.Add(new DIDevicesLoginLoader(route));
                    //子系统sdo数据推送设备加载器
                    lstLoginLoader.Add(new DODevicesLoginLoader(route));
                    //子系统sai数据采集设备加载器
                    lstLoginLoader.Add(new AIDeviceLoader(route));
                    //解码上墙设备加载器
                    lstLoginLoader.Add(new DecoderDeviceLoginLoader(route));
                    //广播设备子接收机加载器
                    lstLoginLoader.Add(new AnnunciatorReceiverLoginLoader(route));
                    //广播主机加载器
                    lstLoginLoader.Add(new AnnunciatorHostLoginLoader(route));
                    //广播设备加载器
                    lstLoginLoader.Add(new AnnunciatorLoginLoader(route));
                }
                // The loaders below run only for the server's own route, not for neighbour routes;
                // some of them also depend on the user's permissions or roles.
                if (route.CmsType == CmsRelation.SELF)
                {
                    //数据采集设备加载器
                    lstLoginLoader.Add(new DataCollectorDeviceLoginLoader());
                    //企业加载器
                    if (AuthorityService.HasPermission("Zxvnms.Devices.LoadEnterprises"))
                    {
                        lstLoginLoader.Add(new EnterpriseLoginLoader());
                        lstLoginLoader.Add(new EnterpriseAdminLoginLoader());
                    }
                    //状态监视设备的相关用户加载器
                    if (Instance.Context.User.IsInRole(AuthorityService.Administrator))
                    {
                        lstLoginLoader.Add(new PlatformUserLoginLoader());
                    }
                    //注用户与设备类型关系加载器
                    lstLoginLoader.Add(new RegisterEntityTypeLoginLoader());
                    //告警过滤定义加载器
                    lstLoginLoader.Add(new AlarmsFilterLoginLoader());
                    //上墙模式
                    lstLoginLoader.Add(new ScreenWallLoginLoader());

                    //用户与设备关系加载器
                    if (Instance.Context.User.IsInRole(AuthorityService.BuildRoles(AuthorityService.Administrator,
                        AuthorityService.Operator)))
                    {
                        lstLoginLoader.Add(new DeviceRelationLoginLoader());
                        //虚拟输入服务器加载器
                        lstLoginLoader.Add(new VirtualInputServerRelationLoginLoader());
                        //VAU虚拟输入服务端与输入设备、解码器的关系登陆加载器
                        lstLoginLoader.Add(new VAUServerRelationLoginLoader());
                        //存储组加载器
                        lstLoginLoader.Add(new StoreGroupLoginLoader());

                    }
                    //当前告警加载器
                    lstLoginLoader.Add(new AlarmsLoginLoader(route));
                    //广播加载
                    lstLoginLoader.Add(new AnnunciateLoginLoader());
                }


                int i;
                // Progress uses integer division on the loader index. With 3 loaders it reports 0,
                // 33 and 66; 100 is reported only by the Loaded event.
                for (i = 0; i < lstLoginLoader.Count; i++)
                {
                    LoadEventArgs eventLoad2 = new LoadEventArgs((int)(i * 100 / lstLoginLoader.Count));
                    eventLoad2.Description = lstLoginLoader[i].Description;
                    Instance.OnLoadPercent(eventLoad2);
                    LoggingService.Info(lstLoginLoader[i].Description + "......" + eventLoad2.Percent + "%");
                    Application.DoEvents();
                    try
                    {
                        // A loader failure stops the loop. The route's root office is reset and
                        // the offices of this route are removed, then the exception is rethrown to
                        // the login path.
                        lstLoginLoader[i].Load();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Fatal(lstLoginLoader[i].Description + "出错.", ex);
                        route.RootOffice = null; //如果登陆不成功，将rootoffice重置为null
                        LoggingService.Debug("********rootoffice置空");

                        // Matching offices are first copied to a separate list, because removing
                        // them from Offices while enumerating it would break the enumeration.
                        List<Office> lstMo = new List<Office>();
                        foreach (Office mo in this.Offices)
                        {
                            if (mo.IncludedRoute == route)
                            {
                                lstMo.Add(mo);
                            }
                        }
                        foreach (Office mo in lstMo)
                        {
                            m_Offices.Remove(mo);
                        }
                        // The bare throw keeps the original exception, so Login sees the loader's
                        // failure and rolls the session back.
                        throw;
                    }
                }
            }
            finally
            {
                //该句暂时放到这里，没有地方确保可以执行
                if (route.CmsType == CmsRelation.SELF)
                {
                    // The alarm pool loads only for the local SELF route, so loading a neighbour
                    // route does not reload the pool.
                    AlarmPoolService.Instance.Load();
                }
                DataService.Proxy.TimeOut = 15;
                OnLoaded(new LoadEventArgs(100));
            }
            Application.DoEvents();
        }

        #endregion

        internal void DoBaseOnBussinessError(BussinessErrorEventArgs e)
        {
            this.OnBussinessError(e);
        }

        /// <summary>
        /// Adds a handler for r.ProtocolID. Because InitializeCallBackHandler clears the list,
        /// registrations made before login are lost when the user logs in.
        /// </summary>
        public void Register(ICallBackProtocolRegister r)
        {
            this.CallbackProtocolList.Add(new ProtocolMap(r.ProtocolID, new ProcessProtocol(r.ProcessProtocol)));
        }

        public void UnRegister(ICallBackProtocolRegister r)
        {

            ProtocolMap protocolMap = null;
            foreach (ProtocolMap map in ModuleManager.Instance.CallbackProtocolList)
            {
                // The delegate comparison matches the same target object and method, so a newly
                // built delegate for r.ProcessProtocol finds the earlier entry; only the first
                // match is removed.
                if (map.ID == r.ProtocolID && (ProcessProtocol)map.Delegate == new ProcessProtocol(r.ProcessProtocol))
                {
                    protocolMap = map;
                    break;
                }
            }

            if (protocolMap != null)
            {
                ModuleManager.Instance.CallbackProtocolList.Remove(protocolMap);
            }
        }

        /// <summary>
        /// Builds the dispatch table for the session and then subscribes to the proxy; handlers
        /// must be in the list before messages can arrive.
        /// </summary>
        private void InitializeCallBackHandler()
        {
            // The list is cleared first, so repeated logins do not stack duplicate handlers.
            CallbackProtocolList.Clear();
            //设备状态改变
            CallbackProtocolList.Add(new ProtocolMap("55003", new ProcessProtocol(Protocol55003)));
            // Subscribed once per login and removed again by UnInitializeCallBackHandler, which
            // keeps the subscriptions balanced between sessions.
            Instance.ItemDeleted += new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            //实际告警
            CallbackProtocolList.Add(new ProtocolMap("55031", new ProcessProtocol(Protocol55031)));
            //数据采集库连接状态
            CallbackProtocolList.Add(new ProtocolMap("51431", new ProcessProtocol(Protocol51431)));
            //当前告警查询
            if (AuthorityService.HasPermission("IE_CURRENT_ALARM_QUERY"))
            {
                // The 51401 handler is registered only when the user has the
                // IE_CURRENT_ALARM_QUERY permission; without it those messages find no handler and
                // are ignored.
                CallbackProtocolList.Add(new ProtocolMap("51401", new ProcessProtocol(Protocol51401)));
            }
            //告警确认
            CallbackProtocolList.Add(new ProtocolMap("51427", new ProcessProtocol(Protocol51427)));
            //保存告警同步通知
            CallbackProtocolList.Add(new ProtocolMap("51417", new ProcessProtocol(Protocol51417)));
            //广播情况
            CallbackProtocolList.Add(new ProtocolMap("52401", new ProcessProtocol(Protocal52401)));
            //广播确认回调
            CallbackProtocolList.Add(new ProtocolMap("52435", new ProcessProtocol(Protocal52435)));


            //强制下线
            CallbackProtocolList.Add(new ProtocolMap("50147", new ProcessProtocol(Protocol50147)));

            AddNetMeetingProtocal();

            //外部回调协议
            foreach (ICallBackProtocolRegister cbRegister in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/CallbackProtocol/Register", this, false))
            {
                // Add-in handlers are added after the built-in ones, so for a shared ID the
                // built-in handler runs first.
                CallbackProtocolList.Add(new ProtocolMap(cbRegister.ProtocolID, new ProcessProtocol(cbRegister.ProcessProtocol)));
            }


            // The proxy is told to start delivering callbacks before Proxy_CallBack is attached.
            DataService.Proxy.RegistCallBackHandler();
            DataService.Proxy.CallBack += new EventHandler<ProtocolEventArgs>(Proxy_CallBack);
        }

        /// <summary>
        /// When a Device is deleted, every alarm that refers to it is removed from Alarms.
        /// </summary>
        private void Instance_ItemDeleted(object sender, ItemEventArgs e)
        {
            if (e.Item is TORTAVIA.NetView.Module.Entity.Device)
            {
                IList<Alarm>  list = new List<Alarm >();
                // Alarms are collected first and removed afterwards, because removing from Alarms
                // while enumerating it would break the enumeration.
                foreach (Alarm alarm in Instance.Alarms)
                {
                    if (alarm.Device == e.Item)
                    {
                        list.Add(alarm);
                    }
                }
                foreach (Alarm alarm in list)
                {
                    Instance.Alarms.Remove(alarm);
                }
            }
        }

        /// <summary>
        /// Static, so it always dispatches through the Instance singleton's handler list.
        /// </summary>
        static void Proxy_CallBack(object sender, ProtocolEventArgs e)
        {
            // An empty message is logged and dropped, and no handler is called.
            if (string.IsNullOrEmpty(e.Protocol))
            {
                LoggingService.Warn("ModuleManager.Proxy_CallBack收到的协议字符串为空.");
                return;
            }
            // The message XML is read into a DataSet; each element group becomes a table that the
            // handlers look up by name.
            DataSet ds = new DataSet();
            StringReader reader = new StringReader(e.Protocol);

            ICSharpCode.Core.LoggingService.Debug(e.Protocol );

            // DTDs are skipped and no resolver is set, so the reader fetches no external resources
            // while parsing.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                ds.ReadXml(xmlReader);
            }
            DataTable table = ds.Tables["Header"];
            // The message type comes from the first Header row and is trimmed to match the trimmed
            // ProtocolMap IDs.
            string protocol = table.Rows[0]["Message_Type"].ToString().Trim();
            foreach (ProtocolMap map in Instance.CallbackProtocolList)
            {
                if (map != null && map.ID == protocol)
                {
                    // Each handler has its own try block, so one failing handler is logged with
                    // its ID and the others matching the same ID still run.
                    try
                    {
                        map.Delegate(ds);
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error("执行底层回调出错,协议号:" + map.ID, ex);
                    }
                }
            }
        }

        /// <summary>
        /// 反初始化回调处理程序
        /// </summary>
        private void UnInitializeCallBackHandler()
        {
            // Reverses InitializeCallBackHandler but leaves CallbackProtocolList filled; the next
            // login clears it.
            DataService.Proxy.UnRegistCallBackHandler();
            // Removing a newly built delegate works because delegate equality compares target and
            // method, so the handler added at login is found and removed.
            Instance.ItemDeleted -= new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            DataService.Proxy.CallBack -= new EventHandler<ProtocolEventArgs>(Proxy_CallBack);
        }

        #region 底层回调

        /// <summary>
        /// 设备状态改变
        /// </summary>
        private void Protocol55003(DataSet ds)
        {
            // Any exception ends processing of the remaining rows without a log entry, because the
            // outer catch is empty.
            try
            {
                DataTable state = ds.Tables["State"];
                Alarm info;
                string id;
                IConnectionState icstate;
                // Each State row becomes an Alarm whose device is looked up by Device_ID across
                // all offices.
                foreach (DataRow row in state.Rows)
                {
                    info = new Alarm();

                    id = row["Device_ID"].ToString();
                    foreach (Office mo in ModuleManager.Instance.Offices)
                    {
                        foreach (SubItem item in mo.Items)
                        {
                            if (item.ID == id)
                            {
                                if (item is Device)
                                {
                                    info.Device = item as Device;
                                    // The break leaves only the current office's item loop; the
                                    // search continues through the remaining offices, so a later
                                    // match with the same ID replaces an earlier one.
                                    break;
                                }
                            }
                        }
                    }

                    // Rows whose device is not loaded on this client are skipped.
                    if (info.Device != null)
                    {
                        // A Level that cannot be converted is ignored, and the alarm keeps its
                        // default level.
                        try
                        {
                            info.Level = (AlarmLevel)Convert.ToInt32(row["Level"].ToString());
                        }
                        catch
                        {
                        }

                        // The fault type is found by the Exeption_Type ID; if no ID matches, Fault
                        // stays as the new Alarm had it.
                        id = row["Exeption_Type"].ToString();
                        foreach (FaultType type in Alarm.Faults)
                        {
                            if (type.ID == id)
                            {
                                info.Fault = type;
                                break;
                            }
                        }

                        info.DateTime = Convert.ToDateTime(row["Time"]);
                        // Exeption_State "1" means the fault is active and goes into the pool; any
                        // other value removes the matching alarm from the pool.
                        if (row["Exeption_State"].ToString() == "1")
                        {
                            AlarmPoolService.Instance.AddAlarm(info);
                        }
                        else
                        {
                            AlarmPoolService.Instance.RemoveAlarm(info);
                        }

                        #region
                        // For a disconnect fault on a device that reports connection state, a
                        // clear sets HasAlarmClearRaised before the change is raised, so listeners
                        // can tell a reconnect from a new disconnect.
                        if (info.Device is IConnectionState && info.Fault == Alarm.DisConnect)
                        {
                            icstate = info.Device as IConnectionState;
                            if (row["Exeption_State"].ToString() != "1")
                            {
                                icstate.HasAlarmClearRaised = true;
                            }
                            icstate.RaiseConnectionStateChanged();
                        }
                        #endregion
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 数据采集设备数据库的连接状态
        /// </summary>
        /// <param name="ds"></param>
        private void Protocol51431(DataSet ds)
        {
            // Only the first row of IE_DBCONNECT_ALARM_REPORT is used.
            DataTable table = ds.Tables["IE_DBCONNECT_ALARM_REPORT"];

            // After trimming, Action "1" (including "1 ") means connected; every other value,
            // empty included, means disconnected.
            string state = table.Rows[0]["Action"].ToString().Trim();
            bool s;
            if (state == "1")
            {
                s = true;
            }
            else
            {
                s = false;
            }
            this.OnDBConnStateChange(new ConnStateEventArgs(s));
        }

        /// <summary>
        /// 实际告警
        /// </summary>
        /// <param name="ds"></param>
        private void Protocol55031(DataSet ds)
        {
            // Only the first IE_RESULT row is read; ErrorCode "0" is reported as connected and any
            // other code as disconnected.
            DataTable table = ds.Tables["IE_RESULT"];
            string state = table.Rows[0]["ErrorCode"].ToString().Trim();

            OnConnStateChange(new ConnStateEventArgs(state == "0"));
        }

        /// <summary>
        /// 当前告警查询
        /// </summary>
        /// <param name="ds"></param>
        private void Protocol51401(DataSet ds)
        {
            // Each IE_ALARM row names an encoder and a channel; rows for encoders not loaded on
            // this client are skipped.
            DataTable table = ds.Tables["IE_ALARM"];
            // The encoder collection is built once per message instead of once per row.
            IDNameCollection<EncoderDevice> encoders = GetAllItems<EncoderDevice>();
            EncoderDevice encoder;
            Alarm alarm;
            string exceptionType;
            FaultType fault;
            DIDevice diDevice;
            CameraDevice cameraDevice;
            IConnectionState state;
            foreach (DataRow row in table.Rows)
            {
                encoder = encoders[row["EncoderId"].ToString()];
                if (encoder != null)
                {
                    alarm = new Alarm();

                    #region

                    exceptionType = row["AlarmType"].ToString();
                    // The fault type from AlarmType decides which kind of channel device gets the
                    // alarm.
                    fault = Alarm.Faults[exceptionType];
                    // DI faults go to the encoder's DI child on that channel and camera faults to
                    // its camera child; for any other fault alarm.Device is left as the new Alarm
                    // had it.
                    if (Alarm.IsFaultTypeOf(typeof(DIDevice), fault))
                    {
                        diDevice = encoder.GetEncoderChildrenDevice<DIDevice>(row["Channel"].ToString());
                        alarm.Device = diDevice;
                    }
                    else if (Alarm.IsFaultTypeOf(typeof(CameraDevice), fault))
                    {
                        cameraDevice = encoder.GetEncoderChildrenDevice<CameraDevice>(row["Channel"].ToString());
                        alarm.Device = cameraDevice;
                    }
                    alarm.Fault = fault;
                    alarm.DateTime = Convert.ToDateTime(row["AlarmTime"]);
                    try
                    {
                        alarm.Level = (AlarmLevel)Convert.ToInt32(row["Level"].ToString());
                    }
                    catch
                    {
                    }
                    // Action "1" adds the alarm to the pool and any other value removes it, as in
                    // Protocol55003.
                    if (row["Action"].ToString() == "1")
                    {
                        AlarmPoolService.Instance.AddAlarm(alarm);
                    }
                    else
                    {
                        AlarmPoolService.Instance.RemoveAlarm(alarm);
                    }

                    #region
                    // The same disconnect and clear handling as in Protocol55003 applies to the
                    // resolved channel device.
                    if (alarm.Device is IConnectionState && alarm.Fault == Alarm.DisConnect)
                    {
                        state = alarm.Device as IConnectionState;
                        if (row["Action"].ToString() != "1")
                        {
                            state.HasAlarmClearRaised = true;
                        }
                        state.RaiseConnectionStateChanged();
                    }
                    #endregion

                    #endregion
                }
            }
        }

        /// <summary>
        /// 告警确认
        /// </summary>
        /// <param name="ds"></param>
        private void Protocol51427(DataSet ds)
        {
            // Only the first row of parameters is used; if device_id is not loaded, the message is
            // ignored.
            DataTable table = ds.Tables["parameters"];
            IDNameCollection<Device> devices = GetAllItems<Device>();
            Device device = devices[table.Rows[0]["device_id"].ToString()];
            if (device != null)
            {
                Device relatedDevice = device;
                FaultType faultType = Alarm.Faults[table.Rows[0]["type"].ToString()];
                // For an encoder, camera, DI and DO fault types are moved to the child device on
                // the given channel, because those alarms are stored on the child and not on the
                // encoder.
                if ((device is EncoderDevice) && Alarm.IsFaultTypeOf<CameraDevice>(faultType))
                {
                    relatedDevice = (device as EncoderDevice).GetEncoderChildrenDevice<CameraDevice>(table.Rows[0]["channel"].ToString());
                }
                else if ((device is EncoderDevice) && Alarm.IsFaultTypeOf<DIDevice>(faultType))
                {
                    relatedDevice = (device as EncoderDevice).GetEncoderChildrenDevice<DIDevice>(table.Rows[0]["channel"].ToString());
                }
                else if ((device is EncoderDevice) && Alarm.IsFaultTypeOf<DODevice>(faultType))
                {
                    relatedDevice = (device as EncoderDevice).GetEncoderChildrenDevice<DODevice>(table.Rows[0]["channel"].ToString());
                }

                #region

                Alarm alarm = null;
                // The alarm being confirmed is found by fault-type ID among the related device's
                // current alarms; only the first match is taken.
                foreach (Alarm a in relatedDevice.Alarms)
                {
                    if (a.Fault.ID == table.Rows[0]["type"].ToString())
                    {
                        alarm = a;
                        break;
                    }
                }
                //已清除的告警不在设备的告警中：以已清除并确认的同一告警(设备和故障类型)通知告警列表
                bool cleaned = alarm == null;
                // When no current alarm matches, the alarm has already cleared; a stand-alone
                // Alarm is built so the list can still be told it was confirmed, and it is marked
                // CleanedAlarm instead of AffirmedAlarm.
                if (cleaned)
                {
                    alarm = new Alarm();
                    alarm.Device = relatedDevice;
                    alarm.Fault = faultType;
                }
                // Confirmation time and user come from the message; the confirming user is stored
                // as a Role holding only ID and name.
                alarm.AffirmedDateTime = Convert.ToDateTime(table.Rows[0]["affirm_time"].ToString());
                alarm.AffirmedUser = new Role();
                alarm.AffirmedUser.ID = table.Rows[0]["affirm_people_id"].ToString();
                alarm.AffirmedUser.Name = table.Rows[0]["affirm_people_name"].ToString();
                alarm.State = cleaned ? AlarmState.CleanedAlarm : AlarmState.AffirmedAlarm;

                AlarmEventArgs eventArgs = new AlarmEventArgs();
                eventArgs.Alarm = alarm;
                eventArgs.State = true;
                eventArgs.IsConfirmAction = true;
                // The device is notified only for a live alarm; note that this is the device from
                // device_id, not the resolved channel child.
                if (!cleaned)
                {
                    device.OnAlarmAffirmed(eventArgs);
                }
                // The manager-level AlarmAffirmed event is raised in both cases, so alarm lists
                // update for cleared alarms too.
                this.OnAlarmAffirmed(eventArgs);

                #endregion
            }

        }

        /// <summary>
        /// Registers the three meeting notifications; it is called from InitializeCallBackHandler,
        /// so they are present in every session.
        /// </summary>
        private void AddNetMeetingProtocal()
        {
            CallbackProtocolList.Add(new ProtocolMap("52063", new ProcessProtocol(Protocal52063)));
            CallbackProtocolList.Add(new ProtocolMap("52065", new ProcessProtocol(Protocal52065)));
            CallbackProtocolList.Add(new ProtocolMap("52067", new ProcessProtocol(Protocal52067)));
        }

        /// <summary>
        /// Passes only the meeting ID from the first row to NetMeetingService.
        /// </summary>
        private void Protocal52063(System.Data.DataSet ds)
        {
            string meetingId = ds.Tables["IE_NOTIFY_USER_STATE_CHANGE"].Rows[0]["meeting_id"].ToString();
            NetMeetingService.OnMeetingUserStateChanged(meetingId);
        }

        /// <summary>
        /// Passes the user ID and meeting ID from the first IE_NOTIFY_END_MEETING row to
        /// NetMeetingService.
        /// </summary>
        private void Protocal52065(System.Data.DataSet ds)
        {
            string userId = ds.Tables["IE_NOTIFY_END_MEETING"].Rows[0]["user_id"].ToString();
            string meetingId = ds.Tables["IE_NOTIFY_END_MEETING"].Rows[0]["meeting_id"].ToString();
            NetMeetingService.OnMeetingEnded(userId, meetingId);
        }

        /// <summary>
        /// Only the meeting ID is used; NetMeetingService gets no details of the camera change.
        /// </summary>
        private void Protocal52067(System.Data.DataSet ds)
        {
            List<MeetingCameraChangedItem> list = new List<MeetingCameraChangedItem>();
            string meetingId = ds.Tables["IE_NOTIFY_CAMERA_CHANGE"].Rows[0]["meeting_id"].ToString();
            NetMeetingService.OnMeetingCameraListChanged(meetingId);
        }

        /// <summary>
        /// 强制用户下线通知
        /// </summary>
        /// <param name="ds"></param>
        private void Protocol50147(DataSet ds)
        {
            // Any exception during the forced logout is logged only at debug level, and the
            // message box may then not appear.
            try
            {
                // Unhooked before Logout so that this dispatch does not receive further messages;
                // Logout then removes the same handler again, which has no effect.
                DataService.Proxy.CallBack -= Proxy_CallBack;
                // Logout runs while the callback dispatch that invoked this handler is still
                // executing.
                this.Logout();
                MessageService.ShowMessage("您已经被上级管理员强制下线");
            }
            catch (Exception ex)
            {
                LoggingService.Debug(ex.Message);
            }
        }

        /// <summary>
        /// Each guard returns quietly: no DataSet, no parameters table, no rows, or a device that
        /// is not loaded all raise nothing.
        /// </summary>
        private void Protocol51417(DataSet ds)
        {
            if (ds != null)
            {
                DataTable table = ds.Tables["parameters"];
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        IDNameCollection<Device> devices = GetAllItems<Device>();
                        // Only the first parameters row is read; the device is looked up by its ID
                        // across all offices.
                        Device device = devices[table.Rows[0]["device_id"].ToString()];
                        if (device != null)
                        {
                            // The clear and occur counts are converted with Convert.ToInt32; a
                            // value that is not a number throws, and Proxy_CallBack logs it.
                            AlarmSynchronizationEventArgs alarmSynchroArgs = new AlarmSynchronizationEventArgs();
                            alarmSynchroArgs.ClearCount = Convert.ToInt32(table.Rows[0]["total_clear"].ToString());
                            alarmSynchroArgs.OccurCount = Convert.ToInt32(table.Rows[0]["total_occur"].ToString());
                            alarmSynchroArgs.Device = device;
                            // The handler list is copied to a local first, so the null check and
                            // the call use the same list.
                            EventHandler<AlarmSynchronizationEventArgs> handlers = this.AlarmSynchronized;
                            if (handlers != null)
                                handlers(this, alarmSynchroArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an IE_ANNUNCIATOR_REPORT row into an Annunciate and adds it to or removes it from
        /// AnnunciateList.
        /// </summary>
        private void Protocal52401(DataSet ds)
        {
            if (ds != null)
            {
                DataTable table = ds.Tables["IE_ANNUNCIATOR_REPORT"];
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        IDNameCollection<Device> allDevices = ModuleManager.Instance.GetAllItems<Device>();
                        // If DevId is not a loaded AnnunciateDevice, the as-cast leaves
                        // AnnunciateDevice null, but the record is still added or removed.
                        Device device = allDevices[table.Rows[0]["DevId"].ToString()];
                        Annunciate annunciate = new Annunciate();
                        annunciate.AnnunciateDevice = device as AnnunciateDevice;
                        annunciate.Name = AnnunciateType.Annunciate;
                        annunciate.ChildType = table.Rows[0]["EnventType"].ToString();
                        annunciate.AnnunciateTime = table.Rows[0]["AlarmTime"].ToString();
                        // Action is parsed as an integer and cast to AnnunciateState; text that is
                        // not a number throws, and Proxy_CallBack logs it.
                        AnnunciateState state = (AnnunciateState)int.Parse(table.Rows[0]["Action"].ToString());
                        annunciate.AnnunciateState = state;
                        // Only Raise and Clear change the list; any other state is ignored.
                        if (state == AnnunciateState.Raise)
                        {
                            #region
                            AnnunciateList.Add(annunciate);
                            #endregion
                        }
                        else if (state == AnnunciateState.Clear)
                        {
                            // Removal uses a newly built instance, so the collection must match
                            // entries by their values and not by reference.
                            AnnunciateList.Remove(annunciate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks a stored announcement as confirmed and raises AnnunciateAffirmed.
        /// </summary>
        private void Protocal52435(DataSet ds)
        {
            if (ds != null)
            {
                DataTable table = ds.Tables["IE_ANNUN_CONFIRM_SAVE_NOTIFY"];
                if (table != null && table.Rows.Count > 0)
                {
                    IDNameCollection<Device> allDevices = ModuleManager.Instance.GetAllItems<Device>();
                    // A probe Annunciate is built from device, type and time, and
                    // GetAnnunciateInList uses it to locate the stored announcement.
                    Device device = allDevices[table.Rows[0]["device_id"].ToString()];
                    Annunciate anunciate = new Annunciate();
                    anunciate.AnnunciateDevice = device as AnnunciateDevice;
                    anunciate.ChildType = table.Rows[0]["annunciate_type"].ToString();
                    anunciate.AnnunciateTime = table.Rows[0]["annunciate_time"].ToString();
                    // The stored instance, not the probe, receives the checker, the check time and
                    // the checked flag, so every view holding that instance sees the confirmation.
                    Annunciate ann = m_AnnunciateList.GetAnnunciateInList(anunciate);
                    ann.Checker = table.Rows[0]["user_name"].ToString();
                    ann.CheckTime = table.Rows[0]["confirm_time"].ToString();
                    ann.IsChecked = true;
                    // The event carries the stored announcement's own state, because the probe's
                    // state is never set.
                    AnnunciateEventArgs argsConfirme = new AnnunciateEventArgs(ann, ann.AnnunciateState);
                    OnAnnunciateAffirmed(argsConfirme);
                }
            }
        }

        #endregion
    }
}
