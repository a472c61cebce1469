using System.Collections.Generic;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 协议代理的入口：默认代理连接登录的CMS，其它路由各有一个经该路由发送的代理。
    /// </summary>
    public static class DataService
    {
        private static readonly object m_Lock = new object();
        private static AbstractProxy m_Proxy;
        private static IDictionary<string, AbstractProxy> m_RouteProxies = new Dictionary<string, AbstractProxy>();

        /// <summary>
        /// 默认代理，第一次使用时创建并初始化客户端库
        /// </summary>
        public static AbstractProxy Proxy
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Proxy == null)
                    {
                        m_Proxy = new ProtocolProxy();
                        m_Proxy.InitProxy();
                    }
                    return m_Proxy;
                }
            }
        }

        /// <summary>
        /// 经指定路由发送协议的代理；路由为空时为默认代理
        /// </summary>
        public static AbstractProxy GetProxy(string routePath)
        {
            AbstractProxy defaultProxy = Proxy;
            if (string.IsNullOrEmpty(routePath))
            {
                return defaultProxy;
            }
            lock (m_Lock)
            {
                AbstractProxy proxy;
                if (!m_RouteProxies.TryGetValue(routePath, out proxy))
                {
                    proxy = new ProtocolProxy(routePath);
                    proxy.TimeOut = defaultProxy.TimeOut;
                    m_RouteProxies.Add(routePath, proxy);
                }
                return proxy;
            }
        }

        /// <summary>
        /// 清除各路由的代理缓存（登录失败时）
        /// </summary>
        public static void ClearProxy()
        {
            lock (m_Lock)
            {
                m_RouteProxies.Clear();
            }
        }
    }
}
