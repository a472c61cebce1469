// Stand-in for the native CMS client library (ClientProxy) that TORTAVIA.NetView.Proxy's ProtocolProxy calls as ClientProxyDLL:
// the session, the synchronous and asynchronous sends, server pushes, device-state watches, the config
// parameters and the TV-wall server link. It talks to the in-process CmsServer instead of a network.
using System;
using System.Collections.Generic;
using System.Text;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static class ClientProxyDLL
    {
        static int m_LastHandle;
        static readonly HashSet<int> m_Pending = new HashSet<int>();
        static readonly HashSet<string> m_Watched = new HashSet<string>();
        static readonly Dictionary<int, string> m_ConfigParams = new Dictionary<int, string>();
        static bool m_ScreenWallConnected;

        #region Library
        public static int InitDll()
        {
            return 0;
        }

        public static int ExitDll()
        {
            CmsServer.SetPushCallback(null, IntPtr.Zero);
            CmsServer.Logout();
            return 0;
        }
        #endregion

        #region Session
        /// <summary>Logs in at the CMS; 0, or the error code of the refusal (wrong address, user or password).</summary>
        public static int InitSessionMultiLevel(string ip, int port, string user, string pwd, int verifyAction, string routeName)
        {
            return CmsServer.Login(ip, port, user, pwd);
        }

        public static int GetNeighorUserId(StringBuilder buf, int len)
        {
            return GetUserId(buf, len);
        }

        public static int GetUserId(StringBuilder buf, int len)
        {
            string id = SessionField("user_id");
            if (id == null)
            {
                return CmsServer.NotLoggedIn;
            }
            buf.Length = 0;
            buf.Append(id.Length > len ? id.Substring(0, len) : id);
            return 0;
        }

        /// <summary>1 Administrator, 2 Operator, 3 EnterpriseAdmin, 4 CommonCustomer, 5 Watch; 0 without a session.</summary>
        public static int GetUserType()
        {
            int type;
            int.TryParse(SessionField("user_type"), out type);
            return type;
        }

        static string SessionField(string name)
        {
            lock (CmsServer.Sync)
            {
                return CmsServer.Session == null ? null : CmsServer.Session.Get(name);
            }
        }

        public static int TerminateSession()
        {
            CmsServer.Logout();
            return 0;
        }

        /// <summary>This CMS has no neighbour or child domains, so there is no other session to end.</summary>
        public static int TerminateSessionMultiLevel(string userId, string routeName)
        {
            return 0;
        }
        #endregion

        #region Send
        /// <summary>
        /// Sends a request; the reply comes later through the callback with this handle, or not at all after
        /// Cancel. A negative return is an error code and no reply follows.
        /// </summary>
        public static int SendToMultiLevel(string xml, int len, string destId, SendToCallbackByIntPtr cb, IntPtr userUnk, int timeout, string route)
        {
            if (SessionField("user_id") == null)
            {
                return CmsServer.NotLoggedIn;
            }
            string reply = CmsServer.Process(xml, destId);
            int handle;
            lock (m_Pending)
            {
                handle = ++m_LastHandle;
                m_Pending.Add(handle);
            }
            CmsServer.Post(delegate
            {
                lock (m_Pending)
                {
                    if (!m_Pending.Remove(handle))
                    {
                        return;
                    }
                }
                CmsServer.Deliver(reply, (p, n) => cb(p, n, handle, userUnk, 0));
            });
            return handle;
        }

        public static int Cancel(int handle)
        {
            lock (m_Pending)
            {
                m_Pending.Remove(handle);
            }
            return 0;
        }

        /// <summary>Registers (or with null clears) the callback that receives the server's push messages.</summary>
        public static int SetRecvWithResponseCallback(OnRecvWithResponseCallBackByIntPtr cb, IntPtr user)
        {
            CmsServer.SetPushCallback(cb, user);
            return 0;
        }

        /// <summary>Starts (1) or stops (0) the state reports of a device.</summary>
        public static int ReceiveDeviceState(string id, int flag)
        {
            if (CmsServer.FindRecord("Device", d => d.Get("device_id") == id) == null)
            {
                return CmsServer.NotFound;
            }
            lock (m_Watched)
            {
                if (flag == 1)
                {
                    m_Watched.Add(id);
                }
                else
                {
                    m_Watched.Remove(id);
                }
            }
            return 0;
        }
        #endregion

        #region Config parameters (1 show flag, 2 ip, 3 port of the dispatch delegate)
        public static int SetConfigParam(int type, string value)
        {
            lock (m_ConfigParams)
            {
                m_ConfigParams[type] = value;
            }
            return 0;
        }

        public static int GetConfigParam(int type, StringBuilder sb, int len)
        {
            lock (m_ConfigParams)
            {
                string value;
                if (m_ConfigParams.TryGetValue(type, out value))
                {
                    sb.Append(value);
                }
            }
            return 0;
        }
        #endregion

        #region TV-wall server
        /// <summary>Connects to a TV-wall server (a platform device of type 256) at its service address and port.</summary>
        public static int ConnectScreenWallServer(string ip, int port)
        {
            m_ScreenWallConnected = CmsServer.FindRecord("Device", d => d.Get("device_kind") == "1" && d.Get("device_type") == "256"
                && d.Get("service_addr") == ip && d.Get("service_port") == port.ToString()) != null;
            return m_ScreenWallConnected ? 0 : CmsServer.CannotConnect;
        }

        public static int DisconnectScreenWallServer()
        {
            m_ScreenWallConnected = false;
            return 0;
        }

        public static int SendDataToScreenWallServer(string xml, int len, SendToScreenWallCallbackByIntPtr cb, IntPtr userUnk, int userId, int timeout)
        {
            if (!m_ScreenWallConnected)
            {
                return CmsServer.CannotConnect;
            }
            string reply = CmsServer.Process(xml);
            int handle;
            lock (m_Pending)
            {
                handle = ++m_LastHandle;
            }
            CmsServer.Post(() => CmsServer.Deliver(reply, (p, n) => cb(p, n, userUnk, handle)));
            return handle;
        }
        #endregion
    }
}
