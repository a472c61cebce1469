using System;
using System.Data;
using System.IO;
using System.Xml;
using TORTAVIA.NetView.Proxy.DllImport;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 协议代理基类：保存会话的用户信息和超时，并在透传字符串之上提供 XML 文档和数据集形式的透传。
    /// </summary>
    public abstract class AbstractProxy : ICommunicateProxy
    {
        /// <summary>
        /// 该代理发送协议所经的路由，默认代理为 null
        /// </summary>
        protected string m_ProxyRoute;
        protected string m_UserId = string.Empty;
        protected int m_UserType;
        private int m_TimeOut = 15;

        /// <summary>
        /// 异步请求的超时（秒）
        /// </summary>
        public int TimeOut
        {
            get { return m_TimeOut; }
            set { m_TimeOut = value; }
        }

        #region 会话
        public abstract bool Login(string ip, int port, string name, string passWord, string routeName, IVerifyLoginInfo verifyLoginInfo);

        public abstract bool Logout();

        public abstract int TerminateSessionMultiLevel(string userId, string routeName);

        /// <summary>
        /// 带验证信息的会话初始化，供 IVerifyLoginInfo 的实现调用；返回 0 表示成功，否则为错误码
        /// </summary>
        public virtual int InitSessionEx(string cmsIP, int cmsPort, string userName, string pswd, string routeName, int clientType, int verificationTypeCode, string macAddress, string usbInfo, int verifyAction)
        {
            return ClientProxyDLL.InitSessionMultiLevel(cmsIP, cmsPort, userName, pswd, verifyAction, routeName);
        }

        public int UserType
        {
            get { return m_UserType; }
        }

        public string UserId
        {
            get { return m_UserId; }
        }

        public string GetErrorMessage(int errorcode)
        {
            return DLL.GetErrorMessage(errorcode);
        }
        #endregion

        #region 透传
        public abstract string ProcessToString(string strData);

        public XmlDocument ProcessToXMLDocument(string strData)
        {
            string str = ProcessToString(strData);
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(DLL.FixProtocol(str));
            return doc;
        }

        /// <summary>
        /// 透传协议并把响应读成数据集（每个元素名一张表）；响应为空时返回 null。
        /// 响应不是合法的 XML 时先经 DLL.FixProtocol 修复再读一次。
        /// </summary>
        public DataSet ProcessToDataSet(string strData)
        {
            string str = ProcessToString(strData);
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            DataSet ds = new DataSet();
            try
            {
                ds.ReadXml(new StringReader(str));
            }
            catch (XmlException)
            {
                ds = new DataSet();
                ds.ReadXml(new StringReader(DLL.FixProtocol(str)));
            }
            return ds;
        }

        /// <summary>
        /// 对内端推送的协议发送应答，返回 0 表示成功
        /// </summary>
        public virtual int SendResponseData(string xml)
        {
            return string.IsNullOrEmpty(ProcessToString(xml)) ? -1 : 0;
        }

        public abstract int AsyncProcess(string id, string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh);

        public abstract void CancelAsync(int handler);

        public abstract event EventHandler<ProtocolEventArgs> Processing;

        public abstract event EventHandler<ProtocolEventArgs> Processed;
        #endregion

        #region 回调
        public abstract void RegistCallBackHandler();

        public abstract void UnRegistCallBackHandler();

        public abstract event EventHandler<ProtocolEventArgs> CallBack;

        internal abstract void StartWatch(string id);

        internal abstract void StopWatch(string id);
        #endregion

        #region 初始化
        public virtual void InitProxy()
        {
        }

        public virtual void UnInitProxy()
        {
        }
        #endregion

        #region 参数通信
        public abstract bool SetDispatchDelegate(int type, string value);

        public abstract string GetDispatchDelegate(int type);
        #endregion

        #region 电视墙
        public abstract void RegisterTVSServer(string ip, int port);

        public abstract void UnRegisterTVSServer();

        public abstract int AsyncProcessToScreenWall(string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh);
        #endregion
    }
}
