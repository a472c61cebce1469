/*
 * Maps function IDs to role strings loaded from an XML properties file and checks them against the
 * user who is logged in. InitializeService must be called once, before Load, to set the
 * directories and the file and root names. Load reads the user copy from the config directory and
 * falls back to the default copy under the data directory's options folder. HasPermission and
 * GetAuthorityString then look up the loaded properties, and BuildRoles makes the separator-joined
 * role strings stored there.
 */
using System;
using ICSharpCode.Core;
using System.IO;
using System.Xml;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 权限服务类
    /// </summary>
    public static class AuthorityService
    {

        #region 常量/Only Read Fields

        /// <summary> 用来分隔界面权限功能标识符与权限标识符的字符</summary>
        public static readonly char SplitString = '|';
        /// <summary> 未知权限的标识字符串</summary>
        internal static readonly string Unknown = "Unknown";
        /// <summary> 系统管理员的权限标识字符串 </summary>
        internal static readonly string SuperAdministrator = "SuperAdministrator";
        /// <summary> 管理员的权限标识字符串 </summary>
        internal static readonly string Administrator = "Administrator";
        /// <summary> 操作员的权限标识字符串 </summary>
        internal static readonly string Operator = "Operator";
        /// <summary> 企业管理员的权限标识字符串 </summary>
        internal static readonly string EnterpriseAdmin = "EnterpriseAdmin";
        /// <summary> 普通客户的权限标识字符串 </summary>
        internal static readonly string CommonCustomer = "CommonCustomer";
        /// <summary> 观察者的权限标识字符串 </summary>
        internal static readonly string Watch = "Watch";

        /// <summary>
        /// The list holds five of the seven role constants; SuperAdministrator and Unknown are not
        /// in it.
        /// </summary>
        public static string[] Roles = new string[]{
                                                    Administrator,
                                                    Operator,
                                                    Watch,
                                                    EnterpriseAdmin,
                                                    CommonCustomer
                                                    };
        #endregion

        #region 变量/Fields
        private static string propertyFileName;
        private static string propertyXmlRootNodeName;
        private static string configDirectory;
        private static string dataDirectory;
        private static ICSharpCode.Core.Properties properties;

        #endregion

        #region 属性/Properties
        /// <summary>
        /// 获取或设置当前登陆用户是否拥有特定的权限
        /// </summary>
        public static bool HasPermission(string functionId)
        {
            try
            {
                if (ModuleManager.Instance.Context.User != null)
                {
                    // A function ID with no entry gives an empty string, which is still passed to
                    // IsInRole.
                    string roles = properties.Get<string>(functionId, String.Empty);
                    // The whole stored string is passed to IsInRole in one call, so how a
                    // '|'-separated list is matched depends on the user object.
                    if (ModuleManager.Instance.Context.User.IsInRole(roles))
                        return true;
                }
            }
            catch
            {
                // Any exception, including properties being null before InitializeService, is
                // logged and the result is false.
                LoggingService.Error("AuthorityService.HasPermission发生异常.");
            }
            return false;
        }
        /// <summary>
        /// 判断当前用户是否是属于指定的角色
        /// </summary>
        /// <param name="role">角色</param>
        /// <returns>判断结果</returns>
        public static bool IsInRole(string role)
        {
            bool r=false;
            try
            {
                // Before login there is no user and no role, as in HasPermission.
                if (ModuleManager.Instance.Context.User != null)
                    r =ModuleManager.Instance.Context.User.IsInRole(role);
            }
            catch
            {
                // As in HasPermission, an exception is logged and the method returns false.
                LoggingService.Error("AuthorityService.IsInRole发生异常.");
            }
            return r;
        }

        /// <summary>
        /// 获取指定功能模块对应的权限字符串
        /// </summary>
        /// <param name="functionId"></param>
        /// <returns>指定功能模块对应的权限字符串</returns>
        public static string GetAuthorityString(string functionId)
        {
            // Unlike HasPermission there is no catch, so this throws if the service has not been
            // initialized.
            return properties.Get<string>(functionId, String.Empty);

        }

        public static string BuildRoles(params string[] roles)
        {
            // Every role is followed by the separator, including the last.
            // BuildRoles("Administrator","Operator") gives "Administrator|Operator|", and no roles
            // gives "".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var v in roles)
            {
                sb.Append(v);
                sb.Append(SplitString);
            }
            return sb.ToString();
        }

        #endregion

        #region 方法/Methods
        public static bool Initialized
        {
            // The service counts as initialized once InitializeService has created the properties
            // object, even before Load has run.
            get { return properties != null; }
        }

        internal static void InitializeService(string configDirectory, string dataDirectory,
                                               string propertiesName)
        {
            // A second call throws, so the file names and directories are fixed for the life of
            // the process.
            if (properties != null) { throw new InvalidOperationException("Service is already initialized."); }
            if (configDirectory == null || dataDirectory == null || propertiesName == null) { throw new ArgumentNullException(); }
            properties = new ICSharpCode.Core.Properties();
            AuthorityService.configDirectory = configDirectory;
            AuthorityService.dataDirectory = dataDirectory;
            propertyXmlRootNodeName = propertiesName;
            // The name serves both as the XML root element name and as the file name; for example
            // "Roles" reads the root <Roles> from Roles.xml.
            propertyFileName = propertiesName + ".xml";

        }

        private static string ConfigDirectory
        {
            get { return configDirectory; }
        }

        private static string DataDirectory
        {
            get { return dataDirectory; }
        }

        internal static void Load()
        {
            if (properties == null) { throw new InvalidOperationException("Service is not initialized."); }

            // The config directory is created if it is missing, even though this method only reads
            // from it.
            if (!Directory.Exists(configDirectory))
            {
                Directory.CreateDirectory(configDirectory);
            }
            // The default file is used when the user file is missing, is not well-formed, or has
            // no element with the root name.
            if (!LoadPropertiesFromStream(Path.Combine(configDirectory, propertyFileName)))
            {//如果用户配置信息不存在，就使用默认权限
                LoadPropertiesFromStream(FileUtility.Combine(DataDirectory, "options", propertyFileName));
            }

        }

        internal static bool LoadPropertiesFromStream(string fileName)
        {
            // A missing file returns false without throwing, which sends Load on to the default
            // file.
            if (!File.Exists(fileName)) { return false; }
            try
            {
                using (XmlTextReader reader = new XmlTextReader(fileName))
                {
                    // With no resolver, external entities and DTDs are not fetched while reading.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        // Only the first element with the root name is read. If none is found the
                        // method returns false.
                        if (reader.IsStartElement() && reader.LocalName == propertyXmlRootNodeName)
                        {
                            properties.ReadProperties(reader, propertyXmlRootNodeName);
                            return true;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                // An XmlException is shown to the user and the method returns false. Other
                // exception types are not caught here.
                MessageService.ShowError("Error loading properties: " + e.Message + "\nSettings have been restored to default values.");
            }
            return false;
        }

        #endregion
    }
}
