using System;
using System.ComponentModel;
using System.Data;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 透传协议事件参数：发送的请求、收到的响应或内端推送的协议字符串
    /// </summary>
    public class ProtocolEventArgs : EventArgs
    {
        private string m_Protocol;

        public ProtocolEventArgs(string protocol)
        {
            m_Protocol = protocol;
        }

        /// <summary>
        /// 协议字符串
        /// </summary>
        public string Protocol
        {
            get { return m_Protocol; }
        }
    }

    /// <summary>
    /// 异步透传完成事件参数。成功时 DataSet 为解析后的响应，出错时 Error 不为空。
    /// </summary>
    public class AsyncProcessCompletedEventArgs : AsyncCompletedEventArgs
    {
        private string m_Protocol;
        private int m_Handler;
        private DataSet m_DataSet;

        public AsyncProcessCompletedEventArgs(Exception error, bool cancelled, object userState, string protocol, int handler)
            : base(error, cancelled, userState)
        {
            m_Protocol = protocol;
            m_Handler = handler;
        }

        /// <summary>
        /// 响应的协议字符串，出错时为空串
        /// </summary>
        public string Protocol
        {
            get { return m_Protocol; }
        }

        /// <summary>
        /// AsyncProcess 返回的请求编号
        /// </summary>
        public int Handler
        {
            get { return m_Handler; }
        }

        /// <summary>
        /// 响应数据集
        /// </summary>
        public DataSet DataSet
        {
            get { return m_DataSet; }
            set { m_DataSet = value; }
        }
    }
}
