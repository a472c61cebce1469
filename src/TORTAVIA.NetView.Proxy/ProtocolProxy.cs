/*
 * Talks to the management service through a native client library. It logs a session in and out,
 * sends protocol XML synchronously or asynchronously, registers a receiver for pushed messages and
 * forwards requests to a screen-wall server. An asynchronous send returns a native handle, which
 * keys the caller's handler in a map. The native completion callback decodes the UTF-8 reply,
 * parses it into a DataSet, reads the IE_RESULT ErrorCode, calls the handler and removes the
 * entry. Every access to the two handler maps happens under a lock on this instance, and handlers
 * and events are run through InternalInvoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORTAVIA.NetView.Proxy.DllImport;
using ICSharpCode.Core;
using System.Windows.Forms;
using CommonModuleDLL = TORTAVIA.NetView.Agency.CommonModuleDLL;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// Protocal 方式通讯
    /// </summary>
    class ProtocolProxy : AbstractProxy
    {
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProtocolProxy(string route)
        {
            // The route is passed to every synchronous and asynchronous send; the parameterless
            // constructor leaves m_ProxyRoute at its default.
            m_ProxyRoute = route;
        }

        public ProtocolProxy()
        {
        }
        #endregion

        #region Login Members
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="ip">CMSip</param>
        /// <param name="port">CMS端口</param>
        /// <param name="name">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="routeName">路由</param>
        /// <param name="verifyLoginInfo">登录验证接口</param>
        /// <returns>是否登录成功</returns>
        public override bool Login(string ip, int port, string name, string passWord, string routeName, IVerifyLoginInfo verifyLoginInfo)
        {
            // Both branches throw on a native failure instead of returning false; false is
            // returned only when the verifier rejects the login.
            LoggingService.Info("开始InitSession");
            int i;
            if (verifyLoginInfo == null)
            {
                // VerifyAction.Verify is passed to the library as 0.
                i = ClientProxyDLL.InitSessionMultiLevel(ip, port, name, passWord, (int)VerifyAction.Verify, routeName);
                if (0 != i)
                {
                    string strError = DLL.GetErrorMessage(i);
                    throw new Exception(strError);
                }

                //获取邻居用户ID
                int tzBufLen = 50;
                StringBuilder OutBuf = new StringBuilder(tzBufLen);
                // The buffer's capacity is passed alongside it as the length argument.
                i = ClientProxyDLL.GetNeighorUserId(OutBuf, tzBufLen);
                if (0 != i)
                {
                    string strError = DLL.GetErrorMessage(i);
                    throw new Exception(strError);
                }

                // Trimming removes padding left in the fixed buffer.
                m_UserId = OutBuf.ToString().Trim();
                // UserId and UserType are set only on the success path, so a throw above leaves
                // their previous values in place.
                m_UserType = ClientProxyDLL.GetUserType();
                LoggingService.Info("InitSession成功");
            }
            else
            {
                // The verifier's result is logged; a false return stops the login before the
                // user id is read below.
                if (verifyLoginInfo.VerifyLoginInfo(ip, port, name, passWord, routeName))
                {
                    LoggingService.Info("InitSessionEx Succeed");
                }
                else
                {
                    LoggingService.Info("InitSessionEx Failed");
                    return false;
                }


                //获取 userID
                int tzBufLen = 50;
                StringBuilder OutBuf = new StringBuilder(tzBufLen);
                // This branch makes no InitSession call of its own; it reads the id with GetUserId
                // rather than GetNeighorUserId.
                i = ClientProxyDLL.GetUserId(OutBuf, tzBufLen);
                if (0 != i)
                {
                    string strError = DLL.GetErrorMessage(i);
                    throw new Exception(strError);
                }

                m_UserId = OutBuf.ToString().Trim();

                //获取userType
                m_UserType = ClientProxyDLL.GetUserType();
            }

            return true;
        }
        #endregion

        #region Logout Members
        /// <summary>
        /// 退出
        /// </summary>
        /// <returns>退出是否成功</returns>
        public override bool Logout()
        {
            // A nonzero result throws with the library's message, so true is the only value this
            // method returns.
            int i = ClientProxyDLL.TerminateSession();
            if (0 != i)
            {
                throw new Exception(DLL.GetErrorMessage(i));
            }

            return true;
        }

        public override int TerminateSessionMultiLevel(string userId,string routeName) 
        {
            // The native code is returned unchanged, and callers must check it themselves.
            return ClientProxyDLL.TerminateSessionMultiLevel(userId, routeName);        
        }
        #endregion

        #region Member Members
        private EventHandler<ProtocolEventArgs> m_Processing;
        private EventHandler<ProtocolEventArgs> m_Processed;

        /// <summary>
        /// 透传协议
        /// </summary>
        /// <param name="strData">协议</param>
        /// <returns>获取协议的响应内容</returns>
        public override string ProcessToString(string strData)
        {
            // Processing sees the request before the blocking call. If that call throws, Processed
            // is not raised.
            if (m_Processing != null)
            {
              
                m_Processing(this, new ProtocolEventArgs(strData));
            }

            // This call blocks until the library returns the response text for this route.
            string str = DLL.GetCallBackReturnString(strData, m_ProxyRoute);

            if (m_Processed != null)
            {
                m_Processed(this, new ProtocolEventArgs(str));
            }

            return str;
        }

        // Events
        public override event EventHandler<ProtocolEventArgs> Processing { add { m_Processing += value; } remove { m_Processing -= value; } }
        public override event EventHandler<ProtocolEventArgs> Processed { add { m_Processed += value; } remove { m_Processed -= value; } }
        #endregion

        #region Helper Methods
        /// <summary>
        /// The delegate is created once and kept in a field, so it stays reachable while native
        /// code may still call back through it.
        /// </summary>
        private SendToCallbackByIntPtr AsyncCallback;

        /// <summary>
        /// Maps a native send handle to its completion handler. An entry lives from a successful
        /// send until its callback or CancelAsync removes it.
        /// </summary>
        private IDictionary<int, EventHandler<AsyncProcessCompletedEventArgs>> m_Map = new Dictionary<int, EventHandler<AsyncProcessCompletedEventArgs>>();

        /// <summary>
        /// Synchronized locks this instance, which is the same lock AsyncProcess and CancelAsync
        /// take, so the map reads and removals here never overlap theirs.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnSendToCallback(IntPtr ip, int len, int handle, IntPtr ptr, int errorcode)
        {
            string str = string.Empty;
            object objectForIUnknown = null;
            DataSet dataSet = new DataSet();
            Exception exception = null;
            try
            {
                byte[] myByte = new byte[len];
                // If the copy fails, str stays empty and the error branch below handles the reply.
                Marshal.Copy(ip, myByte, 0, len);
                str = Encoding.UTF8.GetString(myByte);
            }
            catch (Exception)
            {
                LoggingService.Debug("异步返回协议errorcode:"+errorcode);
            }
            if (ptr != IntPtr.Zero)
            {
                // The IUnknown was taken in AsyncProcess; here it is turned back into the caller's
                // object and its reference is released.
                objectForIUnknown = Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

           // An errorcode of 0 with an empty body also counts as a failure. The handler then gets
           // an exception carrying the FormatMsg(errorcode) text and no DataSet. Replies for
           // unknown handles are dropped silently on this path.
           if (errorcode != 0||string.IsNullOrEmpty(str))
            {
                //错误回调
                if (m_Map.ContainsKey(handle))
                {
                    string result = CommonModuleDLL.FormatMsg(errorcode);
                    LoggingService.Error(result);
                    AsyncProcessCompletedEventArgs e = new AsyncProcessCompletedEventArgs(new Exception(result), false, objectForIUnknown, string.Empty, handle);
                    EventHandler<AsyncProcessCompletedEventArgs> eh = m_Map[handle];

                    InternalInvoke(eh, null, e);

                    m_Map.Remove(handle);
                }

                return;
            }

            str = DLL.FixProtocol(str.ToString());
            LoggingService.Debug(str);
            StringReader strReader = new StringReader(str);
            dataSet.ReadXml(strReader);

            // The reply must contain an IE_RESULT table whose first row has an ErrorCode column. A
            // nonzero code becomes the exception, but the DataSet is still delivered.
            int iReturnValue = Convert.ToInt32(dataSet.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString().Trim());
            if (iReturnValue != 0)
            {
                exception = new Exception(DLL.GetErrorMessage(iReturnValue));
            }
            // For this one code the handler receives a null DataSet together with the exception.
            if (iReturnValue == -536861950)
            {
                dataSet = null;
            }

            if (m_Map.ContainsKey(handle))
            {
                EventHandler<AsyncProcessCompletedEventArgs> eh = m_Map[handle];
                if (eh != null)
                {
                    AsyncProcessCompletedEventArgs e = new AsyncProcessCompletedEventArgs(exception, false, objectForIUnknown, str, handle);
                    e.DataSet = dataSet;

                    InternalInvoke(eh, null, e);
                }

                m_Map.Remove(handle);
            }
            else
            {
                // This branch is reached by replies whose handle was cancelled or never
                // registered.
                LoggingService.Warn("m_Map未包含Key:"+handle);
            }
        }

        /// <summary>
        /// 在界面线程上调用委托,没有打开的窗体时直接调用
        /// </summary>
        /// <param name="method">委托</param>
        /// <param name="args">参数</param>
        /// <returns>调用结果</returns>
        private object InternalInvoke(Delegate method, params object[] args)
        {
            // With no open form, the handler runs synchronously on the calling thread and its
            // return value is passed back. Otherwise BeginInvoke queues it on the first form's
            // thread and returns the IAsyncResult without waiting.
            if (Application.OpenForms.Count < 1)
            {
                return method.DynamicInvoke(args);
            }

            Form form = Application.OpenForms[0];
            return form.BeginInvoke(method, args);
        }

        /// <summary>
        /// 以异步方式调用代理的透传协议
        /// </summary>
        /// <param name="id">请求类型</param>
        /// <param name="strData">需要透传的字符串</param>
        /// <param name="data">用户自定义数据,做为参数传递到EventHandler</param>
        /// <param name="eh">处理结果的Handler</param>
        /// <returns></returns>
        public override int AsyncProcess(string id, string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh)
        {
            if (eh == null)
            {
                throw new ArgumentNullException();
            }
            if (this.AsyncCallback == null)
            {
                this.AsyncCallback = new SendToCallbackByIntPtr(this.OnSendToCallback);
            }
            // The native call receives the byte count of strData in Encoding.Default, not its
            // character count.
            byte[] bytes = Encoding.Default.GetBytes(strData);
            IntPtr pUnkOuter = IntPtr.Zero;

            if (data != null)
            {
                // The object travels through the native call as an IUnknown and is turned back
                // into an object in OnSendToCallback.
                pUnkOuter = Marshal.GetIUnknownForObject(data);
            }

            int i;
            // Holding the lock across both the send and the map insert means a callback for this
            // handle, which takes the same lock, cannot look the handle up before it has been
            // added.
            lock (this)
            {
            i = ClientProxyDLL.SendToMultiLevel(strData, bytes.Length, id, this.AsyncCallback, pUnkOuter, TimeOut,m_ProxyRoute);
            // A negative result is an error code, not a handle. The handler is invoked at once
            // with a null sender and the code as its handle, nothing is stored, and the negative
            // value is returned.
            if (i < 0)
            {
                if (pUnkOuter != IntPtr.Zero) Marshal.Release(pUnkOuter);
                string reslutMsg = CommonModuleDLL.FormatMsg(i);
                AsyncProcessCompletedEventArgs args = new AsyncProcessCompletedEventArgs(new Exception(reslutMsg), false, data, string.Empty, i);
                InternalInvoke(eh, new object[] { null, args });
            }
            else
            {
                // Dictionary.Add throws if the library returns a handle that is still pending.
                m_Map.Add(i, eh);
            }
            }

            return i;
        }

        public override void CancelAsync(int handler) 
        {
            // The native cancel runs before the lock is taken; after the removal, a late reply for
            // this handle is not delivered to any handler.
            ClientProxyDLL.Cancel(handler);
            lock (this)
            {
                if (m_Map.ContainsKey(handler))
                {
                    m_Map.Remove(handler);
                }
            }
        }

        public override void RegistCallBackHandler() 
        {
            // The delegate is kept in the cb field so it stays reachable until
            // UnRegistCallBackHandler clears the native registration.
            cb = new OnRecvWithResponseCallBackByIntPtr(GetRecvCallback);
            int result = ClientProxyDLL.SetRecvWithResponseCallback(cb, IntPtr.Zero);
            if (result != 0) 
            {
                throw new Exception("ClientProxyDLL.SetRecvWithResponseCallback 回调返回不为0,致命错误！");
            }
        }

        public override void UnRegistCallBackHandler() 
        {
            // The native registration is cleared before the field, so the delegate stays
            // referenced for as long as it is registered.
            ClientProxyDLL.SetRecvWithResponseCallback(null, IntPtr.Zero);
            cb = null;
        }

        OnRecvWithResponseCallBackByIntPtr cb;
        private EventHandler<ProtocolEventArgs> m_CallBack;
        public override event EventHandler<ProtocolEventArgs> CallBack { add { m_CallBack += value; } remove { m_CallBack -= value; } }
        void GetRecvCallback(IntPtr str, int len, IntPtr ptr, int callbackhandler) 
        {
           
            string rtnStr = string.Empty;
            try
            {
                byte[] myByte = new byte[len];
                Marshal.Copy(str, myByte, 0, len);
                 // If decoding fails the event still fires, with an empty string.
                 rtnStr = Encoding.UTF8.GetString(myByte);
                 rtnStr = DLL.FixProtocol(rtnStr);
            }
            catch (Exception e) 
            {
                LoggingService.Error(e);
            }
            // The handler is copied to a local so that an unsubscribe on another thread between
            // the check and the call cannot leave a null to invoke.
            EventHandler<ProtocolEventArgs> cblocal = m_CallBack;
            if (cblocal != null)
            {
                InternalInvoke(cblocal, null, new ProtocolEventArgs(rtnStr));

            }
        }

      
        internal override void StartWatch(string id)
        {
            // The flag 1 starts state reporting for the device id and 0 stops it; any nonzero
            // result throws.
            int result = ClientProxyDLL.ReceiveDeviceState(id, 1);
            if (result != 0)
            {
                string strError = DLL.GetErrorMessage(result);
                throw new Exception(strError);
            }
        }

        internal override void StopWatch(string id)
        {
            int result = ClientProxyDLL.ReceiveDeviceState(id, 0);
            if (result != 0)
            {
                string strError = DLL.GetErrorMessage(result);
                throw new Exception(strError);
            }
        }
        #endregion

        #region Init/Uninit

        public override void InitProxy()
        {
            // The library is initialized before the base setup, and UnInitProxy tears the two down
            // in the reverse order.
            ClientProxyDLL.InitDll();
            base.InitProxy();
        }

        public override void UnInitProxy()
        {
            try
            {
                // An exception from either step is logged and swallowed, so shutdown continues.
                base.UnInitProxy();
                ClientProxyDLL.ExitDll();
            }
            catch (Exception ex)
            {
                //空间已经关闭，协议代理依旧进行状态接受。这里不需要抛出异常。
                LoggingService.Error(ex);
                
            }
        }
        #endregion

        #region 参数通信
        public override bool SetDispatchDelegate(int type, string value)
        {
            // Any nonzero native result is reported as false.
            int i = ClientProxyDLL.SetConfigParam(type, value);

            return (i == 0);
        }

        public override string GetDispatchDelegate(int type)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            // The return value of GetConfigParam is not read; the method returns whatever text sb
            // holds after the call.
            ClientProxyDLL.GetConfigParam(type, sb, i);
            string str = sb.ToString();

            return str;
        }
        #endregion

        #region ScreenWall
        public override void RegisterTVSServer(string ip, int port)
        {
            int result = ClientProxyDLL.ConnectScreenWallServer(ip, port);
            // Only negative results throw; zero and positive values are accepted as connected.
            if (result < 0)
            {
                Exception ex = new Exception(DLL.GetErrorMessage(result));
                throw ex;
            }
        }

        public override void UnRegisterTVSServer()
        {
            ClientProxyDLL.DisconnectScreenWallServer();
        }

        public override int  AsyncProcessToScreenWall(string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh)
        {


            if (this.AsyncScreenWallCallback == null)
            {
                this.AsyncScreenWallCallback = new SendToScreenWallCallbackByIntPtr(this.OnSendToScreenWallCallback);
            }
            byte[] bytes = Encoding.Default.GetBytes(strData);
            // -1 is passed to the library as the user id argument.
            int iUserId = -1;
            IntPtr pUnkOuter = IntPtr.Zero;

            if (data != null)
            {
                pUnkOuter = Marshal.GetIUnknownForObject(data);
            }

            // Each handler waits under the handle of its own send, as in AsyncProcess, so several
            // requests can be pending at once.
            int i;
            lock (this)
            {
            i = ClientProxyDLL.SendDataToScreenWallServer(strData, bytes.Length, this.AsyncScreenWallCallback, pUnkOuter, iUserId, TimeOut);
            if (i < 0)
            {
                // This is the same failure path as in AsyncProcess: the IUnknown is released, the
                // handler runs at once with the negative code, and nothing is stored.
                if (pUnkOuter != IntPtr.Zero) Marshal.Release(pUnkOuter);
                string reslutMsg = CommonModuleDLL.FormatMsg(i);
                AsyncProcessCompletedEventArgs args = new AsyncProcessCompletedEventArgs(new Exception(reslutMsg), false, data, string.Empty, i);
                InternalInvoke(eh, new object[] { null, args });
            }
            else
            {
                m_MapScreenWall.Add(i, eh);
            }
            }
           
            return i;
        }

        /// <summary>
        /// Holds pending screen-wall handlers keyed by SendDataToScreenWallServer handles, kept
        /// apart from m_Map.
        /// </summary>
        private IDictionary<int, EventHandler<AsyncProcessCompletedEventArgs>> m_MapScreenWall = new Dictionary<int, EventHandler<AsyncProcessCompletedEventArgs>>();
        private SendToScreenWallCallbackByIntPtr AsyncScreenWallCallback;

        /// <summary>
        /// Synchronized like OnSendToCallback; the reply is routed by handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnSendToScreenWallCallback(IntPtr ip, int len, IntPtr ptr, int handle)
        {
            string str = string.Empty;
            object objectForIUnknown = null;
            DataSet dataSet = new DataSet();
            Exception exception = null;
            try
            {
                byte[] myByte = new byte[len];
                Marshal.Copy(ip, myByte, 0, len);
                str = Encoding.UTF8.GetString(myByte);
            }
            catch (Exception exError)
            {
                // There is no errorcode argument here, unlike OnSendToCallback, so every reply
                // goes on to the parsing below, including an empty one.
                LoggingService.Fatal("解码错误或为请求超时ip:" + ip.ToString()+"len:"+len.ToString()+exError.ToString());
            }
            if (ptr != IntPtr.Zero)
            {
                objectForIUnknown = Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            str = DLL.FixProtocol(str.ToString());
            LoggingService.Debug(str);
            StringReader strReader = new StringReader(str);
            dataSet.ReadXml(strReader);

            // The same IE_RESULT rule as in OnSendToCallback applies, including the null DataSet
            // for the one special code.
            int iReturnValue = Convert.ToInt32(dataSet.Tables["IE_RESULT"].Rows[0]["ErrorCode"].ToString().Trim());
            if (iReturnValue != 0)
            {
                exception = new Exception(DLL.GetErrorMessage(iReturnValue));
            }
            if (iReturnValue == -536861950)
            {
                dataSet = null;
            }
            // Only the lookup and the dispatch are guarded. An exception there is logged at debug
            // level, and the entry stays in the map if the throw comes before Remove.
            try
            {
                if (m_MapScreenWall.ContainsKey(handle))
                {
                    EventHandler<AsyncProcessCompletedEventArgs> eh = m_MapScreenWall[handle];
                    if (eh != null)
                    {
                        AsyncProcessCompletedEventArgs e = new AsyncProcessCompletedEventArgs(exception, false, objectForIUnknown, str, handle);
                        e.DataSet = dataSet;

                        InternalInvoke(eh, null, e);
                    }
                    m_MapScreenWall.Remove(handle);
                }
                else 
                {
                    LoggingService.Warn("m_MapScreenWall未包含Key:" + handle);
                }
             
            }
            catch (Exception ex)
            {
                //空间已经关闭，协议代理依旧进行状态接受。这里不需要抛出异常。
                LoggingService.Debug(ex.Message);
            }
        }
         #endregion
    }
}
