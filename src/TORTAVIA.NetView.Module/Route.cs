/*
 * Models the CMS domains known to the client and how IDs are tied to them. CmsRelation classifies
 * a route, with several aliases that share values. Route holds the name, proxy path, login
 * identity, state, root office, and child, neighbour and group collections; Refresh works out the
 * state of the SELF route from the default proxy's session. RouteService adds or strips an
 * "@domain" suffix so that IDs from non-SELF routes stay distinct. LocalDBRoute is the single
 * child route that owns local database offices.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 路由与登录的CMS之间的关系
    /// </summary>
    public enum CmsRelation
    {
        /// <summary>
        /// 无关系，不在单位树上显示
        /// </summary>
        fnone = 0,
        /// <summary>
        /// 本级CMS（登录的中心）
        /// </summary>
        SELF = 1,
        /// <summary>
        /// Aliases share a numeric value, so CenterServer and SELF compare equal, and ToString may
        /// print either name.
        /// </summary>
        CenterServer = SELF,
        /// <summary>
        /// 级联下的邻居CMS
        /// </summary>
        NEIGHBOR = 2,
        /// <summary>
        /// Neighbor and Combile are both equal to NEIGHBOR (2).
        /// </summary>
        Neighbor = NEIGHBOR,
        Combile = NEIGHBOR,
        /// <summary>
        /// 下级路由（例如本地数据库）
        /// </summary>
        Child = 3
    }

    /// <summary>
    /// CmsRelation的旧名称
    /// </summary>
    public static class CmsType
    {
        /// <summary>
        /// 本级CMS
        /// </summary>
        public const CmsRelation CD = CmsRelation.SELF;
    }

    /// <summary>
    /// 路由的连接状态
    /// </summary>
    public enum RouteState
    {
        /// <summary>
        /// DisConnected is the starting state of a new Route; Refresh only ever sets DisConnected
        /// or Logined.
        /// </summary>
        DisConnected,
        Connected,
        Logined
    }

    /// <summary>
    /// 路由事件参数
    /// </summary>
    public class RouteEventArgs : EventArgs
    {
        private Route m_Route;

        public RouteEventArgs(Route route)
        {
            m_Route = route;
        }

        public Route Route
        {
            get { return m_Route; }
        }
    }

    /// <summary>
    /// 路由：一个CMS域。本级路由（CmsType为SELF）的协议经默认代理发送，其它路由经RoutePath对应的代理发送。
    /// </summary>
    public class Route
    {
        /// <summary>
        /// CmsRelation的旧名称
        /// </summary>
        public static class CmsEnum
        {
            /// <summary>
            /// 本级CMS
            /// </summary>
            public const CmsRelation Primary = CmsRelation.SELF;
        }

        private string m_DomainName;
        private string m_RouteName;
        private string m_RoutePath;
        /// <summary>
        /// The login fields start as empty strings rather than null.
        /// </summary>
        private string m_LoginID = string.Empty;
        private string m_LoginName = string.Empty;
        /// <summary>
        /// New routes start unrelated (fnone) and disconnected until a caller sets these values.
        /// </summary>
        private CmsRelation m_CmsType = CmsRelation.fnone;
        private RouteState m_RouteState = RouteState.DisConnected;
        private Office m_RootOffice;
        private IList<Route> m_ChildrenRoutes = new List<Route>();
        private IList<Route> m_NeighborRoutes = new List<Route>();
        private IDNameCollection<Group> m_Groups = new IDNameCollection<Group>();

        /// <summary>
        /// 域名，路由集合中的键
        /// </summary>
        public string DomainName
        {
            get { return m_DomainName; }
            set { m_DomainName = value; }
        }

        /// <summary>
        /// 显示的名称，未设置时为域名
        /// </summary>
        public virtual string RouteName
        {
            // Falls back to the domain name when the stored name is null or empty; if both are
            // unset, the result is null.
            get { return string.IsNullOrEmpty(m_RouteName) ? m_DomainName : m_RouteName; }
            set { m_RouteName = value; }
        }

        /// <summary>
        /// 代理的路由路径（DataService.GetProxy的参数）；本级路由为空，即默认代理
        /// </summary>
        public string RoutePath
        {
            get { return m_RoutePath; }
            set { m_RoutePath = value; }
        }

        /// <summary>
        /// 在该域登录的用户ID，空串表示使用当前登录用户的ID
        /// </summary>
        public string LoginID
        {
            get { return m_LoginID; }
            set { m_LoginID = value; }
        }

        /// <summary>
        /// 在该域登录的用户名
        /// </summary>
        public string LoginName
        {
            get { return m_LoginName; }
            set { m_LoginName = value; }
        }

        public CmsRelation CmsType
        {
            get { return m_CmsType; }
            set { m_CmsType = value; }
        }

        public RouteState RouteState
        {
            get { return m_RouteState; }
            set { m_RouteState = value; }
        }

        /// <summary>
        /// 该域的根局站，由局站载入器设置
        /// </summary>
        public Office RootOffice
        {
            get { return m_RootOffice; }
            set { m_RootOffice = value; }
        }

        /// <summary>
        /// 下级路由
        /// </summary>
        public IList<Route> ChildrenRoutes
        {
            get { return m_ChildrenRoutes; }
        }

        /// <summary>
        /// 邻居路由
        /// </summary>
        public IList<Route> NeighborRoutes
        {
            get { return m_NeighborRoutes; }
        }

        /// <summary>
        /// 该域的用户组
        /// </summary>
        public IDNameCollection<Group> Groups
        {
            get { return m_Groups; }
        }

        /// <summary>
        /// 刷新路由状态：本级路由在默认代理已建立会话（取得用户ID）时为已登录。
        /// </summary>
        public virtual void Refresh()
        {
            if (m_CmsType == CmsRelation.SELF)
            {
                // Only SELF routes are refreshed; every other route keeps whatever state was set
                // on it.
                m_RouteState = string.IsNullOrEmpty(DataService.Proxy.UserId) ? RouteState.DisConnected : RouteState.Logined;
                // RouteName already falls back to DomainName, so the IP is used only when both are
                // empty.
                if (string.IsNullOrEmpty(RouteName))
                {
                    m_RouteName = ModuleManager.Instance.Context.IP;
                }
            }
        }

        /// <summary>
        /// 初始化下级和邻居路由。客户端库的会话只连接本级CMS，不提供下级域的列表，
        /// 所以两个集合从空开始，由调用者加入下级路由（例如本地数据库路由）。
        /// </summary>
        public virtual void InitSubRoute()
        {
            // Clears the existing lists in place, so code already holding references to them sees
            // the emptied lists.
            m_ChildrenRoutes.Clear();
            m_NeighborRoutes.Clear();
        }

        public override string ToString()
        {
            return RouteName;
        }
    }

    /// <summary>
    /// 设备ID与路由的组合：本级路由下的ID保持原样，其它路由下的ID附加"@域名"，以免与本级的ID重复。
    /// </summary>
    public static class RouteService
    {
        private const char Separator = '@';

        /// <summary>
        /// 给协议中的原始ID加上路由；已带路由的ID不再重复附加
        /// </summary>
        public static string IDWithRoute(string id, Route route)
        {
            // The ID passes through unchanged for null input, for the SELF route, or for a route
            // without a domain name.
            if (id == null || route == null || route.CmsType == CmsRelation.SELF || string.IsNullOrEmpty(route.DomainName))
            {
                return id;
            }
            string suffix = Separator + route.DomainName;
            // Makes repeated calls harmless. For example, "12" on route LocalDB gives
            // "12@LocalDB", and calling again with that result returns it unchanged.
            if (id.EndsWith(suffix))
            {
                return id;
            }
            return id + suffix;
        }

        /// <summary>
        /// 取得发送给服务器的原始ID
        /// </summary>
        public static string IDWithoutRoute(string id)
        {
            if (id == null)
            {
                return id;
            }
            // Cuts at the first '@', so "12@LocalDB" gives "12"; an ID with no separator is
            // returned whole.
            int index = id.IndexOf(Separator);
            return index < 0 ? id : id.Substring(0, index);
        }
    }

    /// <summary>
    /// 本地数据库路由：本地（离线）数据库中的局站和设备都属于它。
    /// </summary>
    public class LocalDBRoute : Route
    {
        /// <summary>
        /// Created once when the type loads. The constructor is private, so every caller shares
        /// this one route.
        /// </summary>
        private static LocalDBRoute m_Instance = new LocalDBRoute();

        public static LocalDBRoute Instance
        {
            get { return m_Instance; }
        }

        private LocalDBRoute()
        {
            this.DomainName = "LocalDB";
            // Because the relation is Child, IDWithRoute appends "@LocalDB" to IDs on this route.
            // The route starts Connected, and Refresh never changes it.
            this.CmsType = CmsRelation.Child;
            this.RouteState = RouteState.Connected;
        }

        public override string RouteName
        {
            // The display name always comes from the resource string, and the setter ignores
            // assigned values; DomainName stays as set in the constructor.
            get { return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.LocalDBRoute"); }
            set { }
        }
    }
}
