/*
 * Holds the login session: login state, the signed-in principal, server IP and port, an internal
 * CMS ID and the route name. The session fields other than the principal and login state can be
 * set from outside.
 */
namespace TORTAVIA.NetView.Module
{
    using System.Threading;

    /// <summary>
    /// NetView网管系统的模板组件上下文
    /// </summary>
    public class ModuleContext
    {
        private Principal m_Principal;
        /// <summary>
        /// Starts as Logout until code in this assembly sets the state.
        /// </summary>
        private LoginState m_LoginState = LoginState.Logout;
        private string m_IP = string.Empty;
        private int m_Port;
        private string m_CMSID = string.Empty;
        private string m_RouteName;

        /// <summary>
        /// 登录状态
        /// </summary>
        public LoginState LoginState
        {
            get { return m_LoginState; }
            internal set { m_LoginState = value; }
        }

        /// <summary>
        /// 用户主体
        /// </summary>
        public Principal User
        {
            get { return m_Principal; }
            internal set
            {
                m_Principal = value;
                // Setting User also installs it as Thread.CurrentPrincipal, so code on the calling
                // thread that reads the current principal sees the same user.
                Thread.CurrentPrincipal = value;
            }
        }

        /// <summary>
        /// 服务器IP地址
        /// </summary>
        public string IP {get {return m_IP;}set {m_IP=value;}}
        /// <summary>
        /// 服务器端口
        /// </summary>
        public int    Port { get { return m_Port; } set { m_Port = value; } } 
        /// <summary>
        /// CMS的ID
        /// </summary>
        internal string CMSID { get { return m_CMSID; } set { m_CMSID = value; } }
        /// <summary>
        /// 登录的路由，未设置时为服务器IP地址
        /// </summary>
        public string RouteName
        {
            // Returns IP when no route name is set or it is empty, so an explicitly set empty
            // string also falls back to IP.
            get { return string.IsNullOrEmpty(m_RouteName) ? m_IP : m_RouteName; }
            set { m_RouteName = value; }
        }
    }
}
