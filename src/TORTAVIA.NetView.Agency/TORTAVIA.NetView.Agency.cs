/*
 * Wraps a native messaging library so callers can send string requests to an IP and port, get
 * replies synchronously or through callbacks, and listen for incoming requests and answer them.
 * AgencyService exposes one shared StandAloneProtocalProxy, whose send methods hand strings to
 * WebProxy's native functions. Each asynchronous send gets an integer handle that is stored with
 * its handler in a map guarded by a static lock. The native side calls back with the reply and a
 * pointer to the request's HandleObject, which locates the handler; the XML reply is parsed into a
 * DataSet and raised on the UI thread when a form is open. Nonzero native return codes become text
 * through CommonModuleDLL, which looks codes up in an XML message file.
 */
namespace TORTAVIA.NetView.Agency
{
    using ICSharpCode.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Completion arguments for an asynchronous send: Error carries a failure, while on success
    /// Protocol holds the raw reply text and DataSet holds that text parsed as XML.
    /// </summary>
    public class AsyncProtocolEventArgs : AsyncCompletedEventArgs
    {
        private string m_Protocol;

        public AsyncProtocolEventArgs(Exception error, bool cancelled, object userState, string protocol) : base(error, cancelled, userState)
        {
            this.m_Protocol = protocol;
        }

        /// <summary>
        /// Set only on the success path of the asynchronous callback; it stays null whenever Error
        /// is set.
        /// </summary>
        public DataSet DataSet { get; internal set; }

        public string Protocol
        {
            get
            {
                return this.m_Protocol;
            }
        }
    }

    /// <summary>
    /// Base for proxies, holding the timeout and the shared helpers that turn native return codes
    /// into exceptions with formatted messages.
    /// </summary>
    public abstract class AbstractProxy : IProxy
    {
        /// <summary>
        /// Passed unchanged as the timeout argument to the native send calls.
        /// </summary>
        private int m_TimeOut = 60;

        protected AbstractProxy()
        {
        }

        public virtual int ConnectToServer(string ip, int port)
        {
            return WebProxy.ConnectToServer(ip, port);
        }

        public abstract void ResponseMsg(string strData, ResponseObject ro);
        /// <summary>
        /// Expects the reply XML to contain an IE_RESULT table whose first row has an ErrorCode
        /// column. For example, an ErrorCode of " 5 " trims to "5", so an exception carrying
        /// FormatMsg(5) is thrown. Only "0" returns the whole DataSet, and a non-numeric code makes
        /// Convert.ToInt32 throw a FormatException instead.
        /// </summary>
        public virtual DataSet SendSynMsgToDataSet(string ip, int port, string strData)
        {
            string xmlDataStr = this.SendSynMsg(ip, port, strData);
            DataSet data = new DataSet();
            data.ReadXml(new StringReader(xmlDataStr));
            DataTable table = data.Tables["IE_RESULT"];
            DataRow row = table.Rows[0];
            if (row["ErrorCode"].ToString().Trim() != "0")
            {
                int error = Convert.ToInt32(row["ErrorCode"].ToString().Trim());
                throw new Exception(this.GetErrorMessage(error));
            }
            return data;
        }

        /// <summary>
        /// Any nonzero native result becomes an exception, so this never returns false.
        /// </summary>
        public virtual bool StartListen(string ip, int port)
        {
            int recesived = WebProxy.BeginServer(ip, port);
            if (recesived != 0)
            {
                throw new Exception(this.GetErrorMessage(recesived));
            }
            return true;
        }

        internal string GetErrorMessage(int error)
        {
            return CommonModuleDLL.FormatMsg(error);
        }

        public abstract int SendAsynMsg(string ip, int port, string strData, object userObject, EventHandler<AsyncProtocolEventArgs> eh);
        public abstract string SendSynMsg(string ip, int port, string strData);
        public int TimeOut
        {
            get
            {
                return this.m_TimeOut;
            }
            set
            {
                this.m_TimeOut = value;
            }
        }

        public abstract event EventHandler<ProtocolResponseEventArgs> ResponseCallback;

        public abstract void CancelAsync(int handler);
        public abstract void RegistServerCallbackHandler();
        public abstract void UnRegistServerCallbackHandler();
    }

    public class StandAloneProtocalProxy : AbstractProxy
    {
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable for as long as
        /// this proxy lives; it is created once and reused for every send.
        /// </summary>
        private AsynMsgCallback SendCallback;
        private RecvMsgCallback listenCallback;
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public override event EventHandler<ProtocolResponseEventArgs> ResponseCallback;
        /// <summary>
        /// Maps each pending asynchronous handle to its completion handler; an entry is removed on
        /// completion, on failure to send, or by CancelAsync.
        /// </summary>
        private IDictionary<int, EventHandler<AsyncProtocolEventArgs>> m_Map = new Dictionary<int, EventHandler<AsyncProtocolEventArgs>>();

        public StandAloneProtocalProxy()
        {
        }

        public override string SendSynMsg(string ip, int port, string strData)
        {
            return this.GetReturnCallBackString(ip, port, strData, this.TimeOut);
        }

        /// <summary>
        /// Blocks until the native call returns, writing the reply into a StringBuilder whose
        /// capacity, 8,000,000, is passed as the buffer length. The resulting string's UTF-16 code
        /// units are turned into bytes and those bytes decoded as UTF-8 before returning. A nonzero
        /// result throws with the formatted message.
        /// </summary>
        public string GetReturnCallBackString(string ip, int port, string strData, int timeOut)
        {
            StringBuilder output2 = new StringBuilder(null, 8000000);
            byte[] buf = Encoding.Default.GetBytes(strData);

            LoggingService.Debug("WebProxy.SendDataExIP:" + strData);
            int ret = WebProxy.SendDataExIP(ip, port, strData, buf.Length, output2, output2.Capacity, timeOut);
            if (ret != 0)
            {
                throw new Exception(this.GetErrorMessage(ret));
            }

            string str2 = output2.ToString();
            byte[] bytes = Encoding.Unicode.GetBytes(str2);
            str2 = Encoding.UTF8.GetString(bytes);
            output2 = null;
            return str2;
        }

        volatile static int handle = 0;
        static Object handleLockObject = new Object();
        /// <summary>
        /// Returns the request's handle at once; the handler later runs from the native callback.
        /// If the native send itself fails, the handler runs before this method returns.
        /// </summary>
        public override int SendAsynMsg(string ip, int port, string strData, object userObject, EventHandler<AsyncProtocolEventArgs> eh)
        {
            if (eh == null)
            {
                throw new ArgumentNullException();
            }

            HandleObject ho = null;
            IntPtr ptr = IntPtr.Zero;

            lock (handleLockObject)
            {
                // For example, a handle at int.MaxValue increments to int.MinValue, is reset here,
                // and the request is issued handle 0.
                handle++;
                if (handle == int.MinValue)
                {
                    //handle == int.MinValue会成为int.MaxValue的下一个，而委托那边用-1判断错误，所以保留负值
                    handle = 0;
                }
                ho = new HandleObject(handle, userObject);    //记录这个请求用来做回应
                // GetIUnknownForObject adds a reference that keeps the HandleObject alive while
                // native code holds the pointer. The matching Release happens either below on a
                // failed send or in AsynMsgCallbackReturn.
                ptr = Marshal.GetIUnknownForObject(ho);         //放在指针里面，跟随传送

                // Dictionary.Add throws if this handle is still pending in the map.
                this.m_Map.Add(handle, eh);
                LoggingService.Debug(string.Format("m_Map添加了序列{0}", handle.ToString()));
            }

            if (SendCallback == null)
            {
                SendCallback = AsynMsgCallbackReturn;
            }

            byte[] data = Encoding.Default.GetBytes(strData);

            LoggingService.Debug(" WebProxy.SendToIP:" + strData);
            int ret = WebProxy.SendToIP(ip, port, strData, data.Length, SendCallback, ptr, TimeOut);
            // Negative results mean the request was not queued, so no callback will arrive; the
            // reference and the map entry are cleaned up here instead.
            if (ret < 0)
            {
                Marshal.Release(ptr);
                //失败发出失败通知，移除Map
                lock (handleLockObject)
                {
                    if (this.m_Map.ContainsKey(ho.Handle))
                    {
                        m_Map.Remove(ho.Handle);
                        LoggingService.Debug(string.Format("异步发送失败！m_Map移除了序列{0}", ho.Handle.ToString()));
                    }
                }
                string error = "";
                // The -1 result gets its text from the resource service, while other negative
                // codes go through the message file.
                if (ret == -1)
                {
                    error = ResourceService.GetString("TORTAVIA.NetView.AddIns.DecoderOffline");
                }
                else
                {
                    error = GetErrorMessage(ret);
                }
                AsyncProtocolEventArgs e = new AsyncProtocolEventArgs(new Exception(error), false, userObject, string.Empty);
                EventHandler<AsyncProtocolEventArgs> handle2 = eh;
                InternalInvoke(handle2, null, e);
            }
            return ho.Handle;
        }


        /// <summary>
        /// Native completion callback. It restores the HandleObject from the pointer and releases
        /// the reference taken in SendAsynMsg. Then it takes and removes the handler under the
        /// lock, so a handle is completed at most once, and a cancelled handle finds no entry.
        /// </summary>
        void AsynMsgCallbackReturn(IntPtr sb, int len, int handle, IntPtr ptr, int error)
        {
            HandleObject obj = (HandleObject)Marshal.GetObjectForIUnknown(ptr);   //从IntPtr中还原发出去的请求
            Marshal.Release(ptr);
            int localHandle = obj.Handle;
            object uObj = obj.Object;

            // A nonzero error or an empty reply is reported to the handler as an exception
            // carrying the formatted message.
            if (error != 0 || len == 0)
            {
                string Err = GetErrorMessage(error);//错误
                EventHandler<AsyncProtocolEventArgs> callback;
                lock (handleLockObject)
                {
                    m_Map.TryGetValue(localHandle, out callback);//取消保存的这一条
                    m_Map.Remove(localHandle);
                }
                LoggingService.Debug(string.Format("m_Map移除了序列{0},对应错误{1}", localHandle.ToString(), Err));

                if (callback != null)
                {
                    AsyncProtocolEventArgs e = new AsyncProtocolEventArgs(new Exception(Err), false, uObj, string.Empty);
                    InternalInvoke(callback, null, e);
                    return;
                }
            }



            // On success, sb points to len bytes of UTF-8 text, which are copied out before
            // decoding.
            byte[] msg = new byte[len];
            Marshal.Copy(sb, msg, 0, len);
            string returnMsg = Encoding.UTF8.GetString(msg);

            EventHandler<AsyncProtocolEventArgs> handle2;
            bool pending;
            lock (handleLockObject)
            {
                pending = this.m_Map.TryGetValue(localHandle, out handle2);
                this.m_Map.Remove(localHandle);
            }
            // pending is false when CancelAsync removed the entry first, so the reply is dropped
            // without invoking anything.
            if (pending)
            {
                DataSet getData = new DataSet();
                // A reply that is not valid XML reaches the handler as its exception rather than
                // as data.
                try
                {
                    StringReader sr = new StringReader(returnMsg);
                    getData.ReadXml(sr);
                }
                catch (Exception ex)
                {
                    if (handle2 != null)
                    {
                        InternalInvoke(handle2, null, new AsyncProtocolEventArgs(ex, false, uObj, string.Empty));
                    }
                    return;
                }

                LoggingService.Debug(string.Format("m_Map移除了序列{0},对应消息{1}", localHandle.ToString(), returnMsg));

                if (handle2 != null)
                {
                    AsyncProtocolEventArgs e = new AsyncProtocolEventArgs(null, false, uObj, returnMsg);
                    e.DataSet = getData;
                    InternalInvoke(handle2, null, e);
                }
            }
        }

        /// <summary>
        /// Only removes the map entry; the native request still completes, but its callback then
        /// finds no handler to run.
        /// </summary>
        public override void CancelAsync(int handler)
        {
            lock (handleLockObject)
            {
                if (this.m_Map.ContainsKey(handler))
                {
                    this.m_Map.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Installs the listener callback with the native library; a nonzero result is only logged,
        /// while UnRegistServerCallbackHandler throws on the same condition.
        /// </summary>
        public override void RegistServerCallbackHandler()
        {
            if (listenCallback == null)
            {
                listenCallback = ListenCallbackReturn;
            }
            int ret = WebProxy.SetRecvMsgCallback(listenCallback);
            if (ret != 0)
            {
                LoggingService.Error("设置监听回调错误！");
            }
        }

        public override void UnRegistServerCallbackHandler()
        {
            int ret = WebProxy.SetRecvMsgCallback(null);
            if (ret != 0)
            {
                throw new Exception(GetErrorMessage(ret));
            }
        }

        /// <summary>
        /// Called by native code for each incoming request. IPs without a dot are rejected. The
        /// native response pointer and length are captured in a ResponseObject so that a
        /// ResponseCallback subscriber can answer later through ResponseMsg.
        /// </summary>
        void ListenCallbackReturn(string ip, int port, string strReturn, int strReturnLen, IntPtr responsePtr, int responseLen)
        {
            if (!ip.Contains("."))
            {
                LoggingService.Error("监听到的IP格式有误！");
                return;
            }
            ResponseObject ro = new ResponseObject(ip, port, responsePtr, responseLen);
            EventHandler<ProtocolResponseEventArgs> handle = ResponseCallback;
            if (handle != null)
            {
                ProtocolResponseEventArgs e = new ProtocolResponseEventArgs(ro, strReturn);
                InternalInvoke(handle, null, e);
            }
        }

        /// <summary>
        /// Sends the reply back through the native library, passing the pointer and length received
        /// with the request.
        /// </summary>
        public override void ResponseMsg(string strData, ResponseObject ro)
        {
            byte[] data = Encoding.Default.GetBytes(strData);

            int ret = WebProxy.ResponseMsg(ro.IP, ro.Port, strData, data.Length, ro.Ptr, ro.Len);
            if (ret != 0)
            {
                throw new Exception(GetErrorMessage(ret));
            }
        }

        /// <summary>
        /// With no open forms the delegate runs on the calling native thread. Otherwise Form.Invoke
        /// marshals it to the first open form's UI thread and blocks until it finishes. Callers
        /// pass null as the sender and the event arguments as the second argument.
        /// </summary>
        private void InternalInvoke(Delegate method, params object[] args)
        {
            if (Application.OpenForms.Count < 1)
            {
                method.DynamicInvoke(args);
            }
            else
            {
                Form form = Application.OpenForms[0];
                form.Invoke(method, args);
            }
        }
    }

    /// <summary>
    /// Carries the address and the native response pointer and length from an incoming request to
    /// ResponseMsg.
    /// </summary>
    public class ResponseObject
    {
        private string m_IP;
        private int m_Port;
        private IntPtr m_Ptr;
        private int m_Len;

        public ResponseObject(string ip, int port, IntPtr ptr, int len)
        {
            this.m_IP = ip;
            this.m_Port = port;
            this.m_Ptr = ptr;
            this.m_Len = len;
        }

        public string IP
        {
            get
            {
                return this.m_IP;
            }
            set
            {
                this.m_IP = value;
            }
        }

        public int Len
        {
            get
            {
                return this.m_Len;
            }
            set
            {
                this.m_Len = value;
            }
        }

        public int Port
        {
            get
            {
                return this.m_Port;
            }
            set
            {
                this.m_Port = value;
            }
        }

        public IntPtr Ptr
        {
            get
            {
                return this.m_Ptr;
            }
            set
            {
                this.m_Ptr = value;
            }
        }
    }

    public class ProtocolMessageEventArgs : EventArgs
    {
        private string m_Protocol;
        public ProtocolMessageEventArgs(string protocol)
        {
            this.m_Protocol = protocol;
        }

        public string Protocol
        {
            get
            {
                return this.m_Protocol;
            }
        }
    }

    public class ProtocolResponseEventArgs : ProtocolMessageEventArgs
    {
        private ResponseObject m_ResponseObject;

        public ProtocolResponseEventArgs(ResponseObject ro, string protocol)
            : base(protocol)
        {
            this.m_ResponseObject = ro;
        }

        public ResponseObject ResponseObject
        {
            get
            {
                return this.m_ResponseObject;
            }
        }
    }

    /// <summary>
    /// Pairs a request handle with the caller's user object; it travels through native code as an
    /// IUnknown pointer and is restored in the completion callback.
    /// </summary>
    internal class HandleObject
    {
        private object m_object;
        private int m_handle;


        public HandleObject(int handle, object o)
        {
            m_object = o;
            m_handle = handle;
        }

        public object Object
        {
            get { return m_object; }
        }

        public int Handle
        {
            get { return m_handle; }
        }
    }

    public enum Report_State
    {
        NETSTATE_CONNECT,
        NETSTATE_ACCEPT,
        NETSTATE_CLOSE
    }

    /// <summary>
    /// Provides the single proxy instance, created when the class is first used.
    /// </summary>
    public static class AgencyService
    {
        private static AbstractProxy m_Proxy = new StandAloneProtocalProxy();
        public static AbstractProxy Proxy
        {
            get { return m_Proxy; }
        }
    }

    /// <summary>
    /// Signature of the native completion callback: sb and len describe the reply bytes, ptr is the
    /// pointer passed to SendToIP, and error is the native result.
    /// </summary>
    public delegate void AsynMsgCallback(IntPtr sb, int len, int handle, IntPtr ptr, int error);

    public interface IProxy
    {
        string SendSynMsg(string ip, int port, string strData);
        int SendAsynMsg(string ip, int port, string strData, object userObject, EventHandler<AsyncProtocolEventArgs> eh);
        void CancelAsync(int handler);
        bool StartListen(string ip, int port);
        int ConnectToServer(string ip, int port);
        void RegistServerCallbackHandler();
        void UnRegistServerCallbackHandler();

        void ResponseMsg(string strData, ResponseObject ro);

        event EventHandler<ProtocolResponseEventArgs> ResponseCallback;
    }

    /// <summary>
    /// Callers treat a result of 0 as success and pass any other value to GetErrorMessage; SendToIP
    /// is treated as failed only when its result is negative.
    /// </summary>
    internal class WebProxy
    {
        /// <summary>
        /// recvBuf receives the synchronous reply, with bufLen as its capacity.
        /// </summary>
        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int SendDataExIP([MarshalAs(UnmanagedType.LPStr)]string ip, int port, [MarshalAs(UnmanagedType.LPStr)]string strData, int nLen, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder recvBuf, int bufLen, int timeout);

        /// <summary>
        /// userData is returned unchanged as the ptr argument of asynCallback.
        /// </summary>
        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int SendToIP([MarshalAs(UnmanagedType.LPStr)]string ip, int port, [MarshalAs(UnmanagedType.LPStr)]string strData, int nLen, [MarshalAs(UnmanagedType.FunctionPtr)]AsynMsgCallback asynCallback, IntPtr userData, int timeout);

        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int BeginServer([MarshalAs(UnmanagedType.LPStr)]string ip, int port);

        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int ConnectToServer([MarshalAs(UnmanagedType.LPStr)]string ip, int port);

        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int ResponseMsg([MarshalAs(UnmanagedType.LPStr)] string ip, int port, [MarshalAs(UnmanagedType.LPStr)]string strData, int len, IntPtr responsePtr, int responseLen);


        /// <summary>
        /// Passing null removes the callback, which UnRegistServerCallbackHandler relies on.
        /// </summary>
        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int SetRecvMsgCallback(RecvMsgCallback recvCallback);

        [DllImport(@".\WebProxy.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int SetReportStateCallback(ReportStateCallBack reportStateCallback);
    }

    public delegate void RecvMsgCallback([MarshalAs(UnmanagedType.LPStr)]string ip, int port, [MarshalAs(UnmanagedType.LPStr)]string strReturnPtr, int strReturnLen, IntPtr responsePtr, int responseLen);

    public delegate void ReportStateCallBack(int state, string ip, int port);

    public static class CommonModuleDLL
    {
        private static XmlDocument xmlDoc;
        /// <summary>
        /// Resolves a code to text in the current language, where "cn-gb" selects the zh_info
        /// attribute and anything else selects en_info. The file is loaded once and cached. The
        /// root's first child supplies the default text, and the element children of the root's
        /// last child are searched for a matching code attribute. For example, code 12 returns the
        /// selected attribute of the entry with code="12", or the default text when no entry
        /// matches.
        /// </summary>
        public static string FormatMsg(int msgId)
        {
            string msg;
            try
            {
                string item = "en_info";
                if (ResourceService.Language == "cn-gb")
                {
                    item = "zh_info";
                }
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, external resources referenced by the file are not fetched
                    // while loading.
                    xmlDoc.XmlResolver = null;
                    string path = Application.StartupPath + @"\system_message.xml";
                    xmlDoc.Load(path);
                }
                XmlNode node = xmlDoc.DocumentElement;
                XmlElement header = (XmlElement)node.FirstChild;
                msg = header.GetAttribute(item);
                XmlNode code = node.LastChild;
                // Only the element children of the last root node are entries; a comment among
                // them is passed over.
                XmlNodeList nodeList = code.SelectNodes("*");
                foreach (XmlNode n in nodeList)
                {
                    XmlElement element = (XmlElement)n;
                    if (element.GetAttribute("code") == msgId.ToString())
                    {
                        msg = element.GetAttribute(item);
                        break;

                    }
                }
            }
            catch (Exception)
            {
                xmlDoc = null;
                msg = "未知错误.";
            }
            return msg;
        }
    }
}
