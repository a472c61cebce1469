/*
 * Represents the logged-in user as an IPrincipal that wraps a Role identity, and adds per-user
 * settings, password handling and server queries for the user's devices and subordinate users.
 * Static Login runs add-in verification hooks and authenticates through the data service proxy. It
 * then builds the Role from the returned user type, installs the new Principal as ModuleManager's
 * context user and runs the post-login add-ins. LoginLocal checks credentials against the shared
 * local database file instead of the server, and Logout swaps in an unauthenticated principal. The
 * root path, assigned devices and property manager are fetched on first read and then cached on
 * the instance.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;
using System.Net.Sockets;

using System.Security.Principal;
using System.Text;


using System.Windows.Forms;


using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using System.Data;
using TORTAVIA.NetView.LocalDBService;

namespace TORTAVIA.NetView.Module
{
    public class Principal : IIDName, System.Security.Principal.IPrincipal
    {
        #region IIDName 成员

        /// <summary>
        /// Only Role identities carry an ID. Any other identity, including the unauthenticated one
        /// installed by Logout, gives an empty string, and per-user directories and server queries
        /// then use that empty value as it is.
        /// </summary>
        public string ID
        {
            get
            {
                if (this.Identity is Role)
                {
                    return (this.Identity as Role).ID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Name
        {
            get
            {
                if (this.Identity != null)
                {
                    return this.Identity.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

       #endregion

        #region IPrincipal 成员

        private IIdentity m_Identity;
        public System.Security.Principal.IIdentity Identity
        {
            get
            {

                return m_Identity;
            }
        }

        /// <summary>
        /// Matching ignores case, and role may list several names joined by
        /// AuthorityService.SplitString. Each part is trimmed and compared with the identity's
        /// AuthenticationType; for example, with AuthenticationType "Operator", a part " OPERATOR "
        /// becomes "operator" and matches. An identity whose AuthenticationType equals
        /// SuperAdministrator exactly passes every non-empty role.
        /// </summary>
        public bool IsInRole(string role)
        {
            if (this.Identity == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(role))
            {
                return false;
            }
            if (this.Identity.AuthenticationType == AuthorityService.SuperAdministrator)
            {
                return true;
            }
            string lowerCaseString = role.ToLower();

            string[] roles = lowerCaseString.Split(AuthorityService.SplitString);
            foreach (String r in roles)
            {
                if (r.Trim() == this.Identity.AuthenticationType.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        #endregion


        #region 功能
        private bool m_IsInureCameraBackupStore;

        /// <summary>
        /// Asks the server whether function 3 is enabled and caches the answer, true only when flag
        /// is "1". Only the first result row is read. An empty table makes Rows[0] throw, and the
        /// catch logs it and sets false. A null dataset or missing table leaves the field
        /// unchanged.
        /// </summary>
        private void LoadFunction(UserType ut)
        {
            ProtocolBuilder builder = new ProtocolBuilder(55157);
            ProtocolNode node = builder.CreateNode("IE_FUNCTION_LIST_QUERY");
            node.AddAttribute("user_type", 0);
            node.AddAttribute("function_id", 3);
            try
            {
                string message = builder.GetXML();
                DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(message);
                if (ds != null)
                {
                    System.Data.DataTable dataTable = ds.Tables["IE_FUNCTION_LIST_QUERY_RES"];
                    if (dataTable != null)
                    {
                        DataRow row = dataTable.Rows[0];
                        if (row["function_id"].ToString() == "3")
                        {
                            m_IsInureCameraBackupStore = row["flag"].ToString() == "1";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                m_IsInureCameraBackupStore = false;
            }
        }

        public bool IsInureBackupStoreServer
        {
            get { return m_IsInureCameraBackupStore; }
        }

        private string m_RootPath;
        public string RootPath
        {
            get
            {
                if (m_RootPath == null)
                {
                    // Only a non-null answer is cached; a null reply sends the query again on the
                    // next read.
                    m_RootPath = Protocols.P_55805_COMMON_DB_QUERY();
                }
                return m_RootPath;
            }
        }
        #endregion


        #region 静态
        /// <summary>
        /// Private, so instances come only from Login, VerifyLocalLogin and Logout.
        /// </summary>
        private Principal(IIdentity identity)
        {
            this.m_Identity = identity;
        }
        /// <summary>
        /// 设置公司域
        /// </summary>
        /// <param name="corpdomain"></param>
        public static void SetCorpdomain(string corpdomain) {
            // Kept statically and handed to every user-verification add-in as the third element on
            // the next Login.
            m_Corpdomain = corpdomain;
        }

        public static bool Login(string username, string password, IVerifyLoginInfo verifyLoginInfo)
        {
            string localName = username;
            // These are the default credentials sent to the server: the typed name and the
            // encrypted password. An add-in may replace them below.
            string localPassword = ModuleManager.Encrypt(password);
            //执行附件登录逻辑
            foreach (AbstractCommand a in AddInTree.BuildItems("/Zxvnms/Login/UserVerification", null,false))
            {
                if (a != null)
                {

                    // Each add-in receives the user name, the plain password and the corporate
                    // domain. To override the credentials it must put back an array longer than
                    // three elements. Index 2 then becomes the login name and index 3 the
                    // password, which is sent without further encryption. If several add-ins do
                    // this, the last one wins.
                    a.Owner = new string[] { username, password, m_Corpdomain };
                    a.Run();
                    string[] s = (string[])a.Owner;
                    if (s.Length > 3)
                    {
                        localName = s[2];
                        localPassword = s[3];
                    }
                }
            }
            if (!Proxy.DataService.Proxy.Login(ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, localName, localPassword, ModuleManager.Instance.Context.RouteName, verifyLoginInfo))
            {
                return false;
            }

            //step 1 验证客户端版本和服务器版本是否匹配
            VerifyServerVersion();

            UserType userType = (UserType)Proxy.DataService.Proxy.UserType;

            foreach (ICommand a in AddInTree.BuildItems("/Zxvnms/Login/before", null, false))
            {
                if (a != null)
                {
                    a.Run();
                }
            }
            //step 2
            //附加工作1
            foreach (IAdvancedCommand a in AddInTree.BuildItems("/Zxvnms/Login/AfterConnected", null, false))
            {
                if (a != null)
                {
                    a.Run();
                    if (a.Result)
                    {
                        // An add-in that sets Result ends the login with a restart request. Later
                        // commands don't run and no user is installed yet.
                        throw new TORTAVIANeedRestartException( ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.NeedExitApplication"));
                    }
                }
            }


            // The user type is read again after the add-ins have run, and this second value
            // decides which Role is built.
            userType = (UserType)Proxy.DataService.Proxy.UserType;
            Role useridentity = Role.BuildRole(userType);
            if (useridentity == null)
            {
                // If BuildRole gives no Role for this user type, the login fails.
                return false;
            }
            useridentity.IsAuthenticated = true;
            useridentity.ID = Proxy.DataService.Proxy.UserId;
            useridentity.Name = username;

            Principal user = new Principal(useridentity);
            // Setting PassWord encrypts the value, keeps the plain text in RealPassword and asks
            // the server for the login time, so this line makes a network request.
            user.PassWord = password;
            // From here on, anything that reads ModuleManager's context user gets this principal,
            // including code run by LoadFunction and the AfterUserCreated add-ins.
            ModuleManager.Instance.Context.User = user;
            //step3
            user.LoadFunction(userType);
            
            //附加工作2
            foreach (IAfterUserCreatedCommand a in AddInTree.BuildItems("/Zxvnms/Login/AfterUserCreated", null, false))
            {
                if (a != null)
                {
                    a.Run();
                    if (a.Result)
                    {
                        // Unlike the earlier restart check, the new principal stays installed as
                        // context user when this exception propagates.
                        throw new TORTAVIANeedRestartException( ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.NeedExitApplication"));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 公司域
        /// </summary>
        private static string m_Corpdomain="";
        /// <summary>
        /// 本地验证，仅仅验证客户端数据库共享文件，不与业务服务器通信
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool LoginLocal(string ip, int port, string userName,string password)
        {
            // The shared database file is open only for the length of the check.
            LocalClientApplication.Instance.ConnectCommonDBFile();
            bool result =  VerifyLocalLogin(ip, port, userName, password);
            LocalClientApplication.Instance.CloseDBConnect();
            LoggingService.Info("用户本地验证执行完毕，结果："+result);
            return result;
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal: a'b becomes
            // a''b. Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool VerifyLocalLogin(string ip, int port, string userName, string password)
        {
            // The SQL text is a resource template filled with the escaped user name, the escaped
            // IP and the port. Only the first row returned is used, and it must supply the
            // Password, ID and UserType columns.
            string sqlCommand = string.Format(BasicDBService.GetString("VerifyPasswordCommand"), EscapeSqlValue(userName), EscapeSqlValue(ip), port.ToString());
            DataTable dataTable = LocalDBApplocation.Instance.ExeCommandReader(sqlCommand);
            string storePassWord = "";
            string userId = "";
            UserType whoUserType = UserType.CommonCustomer;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                storePassWord = dataTable.Rows[0]["Password"].ToString();
                // Passwords are compared in encrypted form, so ModuleManager.Encrypt must produce
                // exactly the stored string.
                if (storePassWord == ModuleManager.Encrypt(password))
                {
                    userId = dataTable.Rows[0]["ID"].ToString();
                    // Any integer casts to the enum, whether or not it names a member, and
                    // BuildRole then decides whether it yields a Role.
                    whoUserType = (UserType)(Convert.ToInt32(dataTable.Rows[0]["UserType"]));
                    Role useridentity = Role.BuildRole(whoUserType);
                    if (useridentity == null)
                    {
                        return false;
                    }
                    useridentity.IsAuthenticated = true;
                    useridentity.ID = userId;
                    useridentity.Name = userName;

                    Principal user = new Principal(useridentity);
                    // The PassWord setter also asks the server for the login time. If that request
                    // fails, LoginTime keeps its current value, "-1" on a new instance.
                    user.PassWord = password;
                    ModuleManager.Instance.Context.User = user;
                    // Unlike the server login, local login loads the user's property file here and
                    // does not call LoadFunction.
                    user.PropertyService.Load();
                    foreach (IAfterUserCreatedCommand command in AddInTree.BuildItems("/Zxvnms/Login/LocalAfterUserCreated", null, false))
                    {
                        if (command != null)
                        {
                            command.Run();
                            if (command.Result)
                            {
                                throw new TORTAVIANeedRestartException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.NeedExitApplication"));
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        private static bool VerifyServerVersion()
        {
            return true;
        }
        public static void Logout()
        {
            // The context user is replaced before the proxy logout, so the client already holds an
            // unauthenticated principal even if Logout throws.
            Principal user = new Principal(UnAuthenticatedIdentity.Identity);
            ModuleManager.Instance.Context.User = user;
            Proxy.DataService.Proxy.Logout();
        }
        #endregion





        #region 属性服务
        private PropertyManager m_PropertyService;

        /// <summary>
        /// Created on first read and bound to this principal, so its directories follow this
        /// principal's ID.
        /// </summary>
        public PropertyManager PropertyService
        {
            get
            {
                if (this.m_PropertyService == null)
                {
                    this.m_PropertyService = new PropertyManager(this);
                }
                return m_PropertyService;
            }
        }


        /// <summary>
        /// Per-user settings are stored as Properties.xml in the user's config directory. Load must
        /// run before Get and Set take effect: until then m_Properties is null, Get falls into its
        /// catch and returns the default, and Set only logs. Reset blocks Save until the next Load.
        /// </summary>
        public class PropertyManager
        {
            private bool m_Reseted;
            private ICSharpCode.Core.Properties m_Properties;
            private Principal m_User;

            public void Reset()
            {
                this.m_Reseted = true;
            }
            public void Save()
            {
                if (!this.m_Reseted)
                {
                    try
                    {
                        // Writes to ConfigDirectory\Properties.xml. Failures, including a store
                        // that was never loaded, are logged and not rethrown.
                        this.m_Properties.Save(this.m_User.PropertyService.ConfigDirectory + "\\" + filename);
                    }

                    catch (Exception ex)
                    {
                        ICSharpCode.Core.LoggingService.Error("保存用户属性文件出错.", ex);
                    }

                }
            }
            string filename = "Properties.xml";
            public void Load()
            {
                // Clearing the flag first re-enables Save even if loading then fails.
                this.m_Reseted = false;

                try
                {
                    string fileName = this.m_User.PropertyService.ConfigDirectory + "\\" + filename;
                    // If loading throws, the error is logged and m_Properties keeps what it held
                    // before, which is null on a first Load.
                    this.m_Properties = ICSharpCode.Core.Properties.Load(fileName);
                    if (this.m_Properties == null)
                    {
                        // A null result is replaced with an empty store, so later Set calls have
                        // something to write into.
                        m_Properties = new ICSharpCode.Core.Properties();
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error("读取用户属性文件出错.", ex);
                }
                    
            }


            protected internal  PropertyManager(Principal user) 
            {
                this.m_User = user;

            }

            #region PropertyService Members

            public T Get<T>(string property, T defaultValue)
            {
                try
                {
                    return this.m_Properties.Get<T>(property, defaultValue);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    return defaultValue;
                }
            }

            public void Set<T>(string property, T value)
            {
                try
                {
                    this.m_Properties.Set<T>(property, value);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }

            #endregion

            #region IPropertyService 成员

            public string ConfigDirectory
            {
                get
                {
                    // The folder is created on every read if it is absent. With an empty ID the
                    // path ends in "UserConfig", which is shared by all identities that have no
                    // ID.
                    string path = Path.Combine(ICSharpCode.Core.PropertyService.ConfigDirectory, "UserConfig", this.m_User.ID);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return path;
                }
            }

            public string DataDirectory
            {
                get
                {
                    // Same rule as ConfigDirectory, but under the data directory's UserData
                    // folder. The folder is created on demand.
                    string path = Path.Combine(ICSharpCode.Core.PropertyService.DataDirectory, "UserData", this.m_User.ID);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return path;
                }
            }


  
            #endregion
        }


        #endregion



        /// <summary>
        /// Changes the password in the shared local database only. The old password is checked
        /// against the encrypted copy held in PassWord; a mismatch shows a message and returns
        /// false. If the identity is not authenticated, the method throws.
        /// </summary>
        public bool ChangeLocalPassWorld(string oldPassWord, string newPassWord)
        {
            if (this.Identity.IsAuthenticated)
            {
                if (ModuleManager.Encrypt(oldPassWord) == PassWord)
                {
                    string ne = ModuleManager.Encrypt(newPassWord);
                    // ID and Name are escaped. The encrypted new password goes in as Encrypt
                    // produced it.
                    string sqlCommand = string.Format(BasicDBService.GetString("UpdateUserPasswordCommand"), EscapeSqlValue(ID), EscapeSqlValue(Name), ne);
                    // The connection is opened and closed here only when it was not already open,
                    // so a caller's open connection is left as it was found.
                    bool isLocalDbConnected = LocalDBApplocation.Instance.CheckedConnected(LocalClientApplication.Instance.CommonDBFilePath);
                    if (!isLocalDbConnected)
                    {
                        LocalClientApplication.Instance.ConnectCommonDBFile();
                    }
                    int ret = LocalDBApplocation.Instance.ExeCommandNoQuery(sqlCommand);
                    if (!isLocalDbConnected)
                    {
                        LocalClientApplication.Instance.CloseDBConnect();
                    }
                    // When no row is affected, the method returns false and keeps the old password
                    // in memory. Otherwise PassWord is updated, which also refreshes LoginTime.
                    if (ret > 0)
                    {
                        PassWord = newPassWord;
                        return true;
                    }
                }
                else
                {
                    ICSharpCode.Core.MessageService.ShowMessage(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.PasswordDoNotMatch"));
                }
                return false;
            }
            else
            {
                throw new TORTAVIAException(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.LoginToChangePassword"));
            }
        }


        #region 用户可操作的设备
        private IDNameCollection<CanBeAssignedPlatformDevice> m_AssignedDevices;
        public IDNameCollection<CanBeAssignedPlatformDevice> AssignedDevices
        {
            get
            {
                // Built once per instance from a server query keyed by the context user's ID, not
                // this instance's ID. A device_type of 2, 4 or 8 becomes InputServer,
                // DispatchServer or StoreServer, and other types are skipped. A null reply or
                // missing table caches an empty collection, which is not fetched again.
                if (m_AssignedDevices == null)
                {
                    m_AssignedDevices = new IDNameCollection<CanBeAssignedPlatformDevice>();
                    ProtocolBuilder builder = new ProtocolBuilder(50397);
                    ProtocolNode node = builder.CreateNode("IE_PLATFORM_CLASSIFY_QUERY");
                    node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                    string message = builder.GetXML();
                    System.Data.DataSet ds = Proxy.DataService.Proxy.ProcessToDataSet(message);
                    if (ds != null)
                    {
                        System.Data.DataTable dataTable = ds.Tables["PLATFORM_RECORD"];
                        if (dataTable != null)
                        {
                            foreach (System.Data.DataRow row in dataTable.Rows)
                            {
                                string id = row["device_id"].ToString();
                                string device_name = row["device_name"].ToString();
                                int type = Convert.ToInt32(row["device_type"].ToString());
                                CanBeAssignedPlatformDevice platform = null;
                                if (type == 2)
                                {
                                    platform = new InputServer();
                                }
                                else if (type == 4)
                                {
                                    platform = new  DispatchServer();
                                }
                                else if (type == 8)
                                {
                                    platform = new StoreServer();
                                }
                                if (platform != null)
                                {
                                    platform.ID = id;
                                    platform.Name = device_name;
                                    this.m_AssignedDevices.Add(platform);
                                }
                            }
                        }
                    }
                }
                return m_AssignedDevices;
            }
        }

        /// <summary>
        /// Starts empty; this file only exposes it for callers to fill and read.
        /// </summary>
        private IDNameCollection<Device> m_GhostDevices = new IDNameCollection<Device>();

        public IDNameCollection<Device> GhostDevices
        {
            get { return m_GhostDevices; }
        }

        #endregion

        /// <summary>
        /// For an EnterpriseAdmin, asks the server for the users it manages, wraps each one as a
        /// GhostRole and skips the admin's own ID. For a PlatformUser, returns every Role in every
        /// office held by ModuleManager. Any other identity gets an empty collection.
        /// </summary>
        public IDNameCollection<Role> GetChildrenUsers()
        {
            IDNameCollection<Role> roles = new IDNameCollection<Role>();
            if (this.Identity is EnterpriseAdmin)
            {
                ProtocolBuilder builder = new ProtocolBuilder(50033);
                ProtocolNode node = builder.CreateNode("IE_USER_QUERY_BY_ADMIN");
                node.AddAttribute("login_user_id", this.ID);
                string message = builder.GetXML();
                DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(message);
                if (ds != null && ds.Tables["IE_USER_QUERY_BY_ADMIN_RES"] != null)
                {
                    DataTable dataTable = ds.Tables["IE_USER_QUERY_BY_ADMIN_RES"];
                    foreach (DataRow row in dataTable.Rows)
                    {
                        GhostRole role = new GhostRole();
                        role.ID = row["user_id"].ToString();
                        role.Name = row["user_name"].ToString();
                        if (role.ID == this.ID)
                        {
                            continue;
                        }
                        roles.Add(role);
                    }
                }
            }
            else if (this.Identity is PlatformUser)
            {
                foreach (Office o in ModuleManager.Instance.Offices)
                {
                    foreach (Role role in o.Items.GetItems<Role>())
                    {
                        roles.Add(role);
                    }
                }
            }
            return roles;
        }

        #region 密码管理
        /// <summary>
        /// 用户登录密码（加密后保存）
        /// </summary>
        private string m_PassWord = "";
        private string m_RealPassword = "";
        /// <summary>
        /// 用于修改用户密码
        /// </summary>
        public string RealPassword
        {
            get { return m_RealPassword; }
        }
        /// <summary>
        /// Stays "-1" until the PassWord setter gets a time from RefreshTime or a caller sets it.
        /// </summary>
        private string m_LoginTime = "-1";
        public string LoginTime
        {
            get { return m_LoginTime; }
            set { m_LoginTime = value; }
        }
        /// <summary>
        /// 获得数据库登录时间。
        /// 如果获取失败，返回原登录时间；
        /// </summary>
        public string RefreshTime()
        {
            // Returns the server's time column from the first result row without storing it; the
            // PassWord setter does the storing. A null dataset, a missing table or any exception,
            // such as Rows[0] on an empty table, falls back to the current LoginTime.
            ProtocolBuilder builder = new ProtocolBuilder(110069);
            ProtocolNode node = builder.CreateNode("IE_D_DATABASE_TIME_SYNCHRONIZATION");
            node.AddAttribute("login_user_id",m_Identity.Name);
            try
            {
                string message = builder.GetXML();
                DataSet ds = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(message);
                if (ds != null)
                {
                    System.Data.DataTable dataTable = ds.Tables["IE_D_DATABASE_TIME_SYNCHRONIZATION_RES"];
                    if (dataTable != null)
                    {
                        DataRow row = dataTable.Rows[0];
                        if (row != null)
                        {
                            return row["time"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex.ToString());
            }
            return m_LoginTime;
        }
        public string PassWord
        {
            get
            {
                return m_PassWord;
            }
            set
            {
                // Both forms are stored before the time request, and that request uses the
                // identity's name.
                m_RealPassword = value;
                m_PassWord = ModuleManager.Encrypt(value);
                m_LoginTime = RefreshTime();
            }
        }
        /// <summary>
        /// 修改用户密码。
        /// </summary>
        /// <param name="oldPassWord">原密码</param>
        /// <param name="newPassWord">新密码</param>
        public void ChangePassWord(string oldPassWord, string newPassWord)
        {
            
            // Sends the encrypted old and new passwords with the user ID to the server. The local
            // copy is updated once the request returns; an exception from the request leaves it
            // unchanged. Unauthenticated callers get an exception.
            if (this.Identity.IsAuthenticated)
            {
                ProtocolBuilder builder = new ProtocolBuilder(50031);
                ProtocolNode node = builder.CreateNode("IE_USER_PSWD_MODIFY");
                node.AddAttribute("old_pwd", ModuleManager.Encrypt(oldPassWord));
                node.AddAttribute("new_pwd", ModuleManager.Encrypt(newPassWord));
                node.AddAttribute("user_id", this.ID);
                Proxy.DataService.Proxy.ProcessToDataSet(builder.GetXML());
                PassWord = newPassWord;
            }
            else
            {
                throw new TORTAVIAException( ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.LoginToChangePassword"));
            }
        }
        #endregion


        /// <summary>
        /// Identity that Logout installs: never authenticated and with an empty name, so
        /// Principal.ID and Name both become empty. One shared static instance serves every logout.
        /// </summary>
        internal class UnAuthenticatedIdentity :IIdentity
        {

            #region IIdentity 成员

            public string AuthenticationType
            {
                get { return "未验证类型"; }
            }


            public bool IsAuthenticated
            {
                get { return false; }
            }

            public string Name
            {
                get { return string.Empty; }
            }

            #endregion

            public static UnAuthenticatedIdentity Identity = new UnAuthenticatedIdentity();
        }
    }

    /// <summary>
    /// Exception for a server whose version is too low. Its constructor is internal, so only this
    /// assembly can create it.
    /// </summary>
    public class TORTAVIAServerVersionTooLowerException : TORTAVIAException
    {
        private int m_ServerVersion;
        private int m_NeedServerVersion;
        internal TORTAVIAServerVersionTooLowerException(string message) : base(message)
        { 
        }
        public int ServerVersion
        {
            get { return m_ServerVersion; }
        }

        public int NeedServerVersion
        {
            get { return m_NeedServerVersion; }
        }
    }

    /// <summary>
    /// Thrown from both login paths when a post-login add-in sets Result, telling the caller to
    /// restart the application.
    /// </summary>
    public class TORTAVIANeedRestartException : TORTAVIAException
    {
        public TORTAVIANeedRestartException(string message)
            : base(message)
        {
        }
    }
}
