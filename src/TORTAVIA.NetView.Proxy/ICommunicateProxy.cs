using System;
using System.Data;
using System.Xml;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 与协议通讯相关的操作
    /// </summary>
    public interface ICommunicateProxy
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="ip">CMSIP</param>
        /// <param name="port">CMS端口</param>
        /// <param name="name">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="routeName">路由IP</param>
        /// <param name="verifyLoginInfo">登录验证接口</param>
        /// <returns>返回是否登陆成功</returns>
        bool Login(string ip, int port, string name, string passWord,string routeName, IVerifyLoginInfo verifyLoginInfo);

        /// <summary>
        /// 退出
        /// </summary>
        /// <returns>退出是否成功</returns>
        bool Logout();

        int TerminateSessionMultiLevel(string userId,string routeName);
        int InitSessionEx(string cmsIP, int cmsPort, string userName, string pswd, string routeName, int clientType, int verificationTypeCode, string macAddress, string usbInfo, int verifyAction);
      string GetErrorMessage(int errorcode);
        int UserType { get;}

        /// <summary>
        /// 获取与CMS连接的内端通信用户ID(调试时对应内端协议的user_id入参项)
        /// </summary>
        string UserId { get;}

        //获取协议字符串
        string ProcessToString(string strData);
        /// <summary>
        /// 获取XML文档
        /// </summary>
        /// <param name="strData"></param>
        /// <returns>响应XMl文档</returns>
        XmlDocument ProcessToXMLDocument(string strData);

        /// <summary>
        /// 透传方法,用以实现客户端与服务端的协议交互。
        /// </summary>
        /// <param name="strData">协议</param>
        /// <returns>响应数据集</returns>
        DataSet ProcessToDataSet(string strData);

        /// <summary>
        /// 透传协议请求事件，通过处理该事件可以获取所有发送的透传协议
        /// </summary>
        event EventHandler<ProtocolEventArgs> Processing;

        /// <summary>
        /// 透传响应事件，通过处理该事件可以获取所有内端返回的透传协议
        /// </summary>
        event EventHandler<ProtocolEventArgs> Processed;

        /// <summary>
        /// 异步调用透传接口,以类回调方式
        /// </summary>
        /// <param name="id">请求类型</param>
        /// <param name="strData">请求内容</param>
        /// <param name="data">自定义认证数据</param>
        /// <param name="eh">事件响应</param>
        /// <returns>一个事件编号</returns>
        int AsyncProcess( string id,string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh);

        /// <summary>
        /// The argument is the handle returned by AsyncProcess.
        /// </summary>
        void CancelAsync(int handler);

        /// <summary>
        /// 注册方法回调句柄
        /// </summary>
       void RegistCallBackHandler();

        /// <summary>
        /// 释放方法回调句柄
        /// </summary>
        void UnRegistCallBackHandler();

        /// <summary>
        /// 注册电视墙服务器信息
        /// </summary>
        /// <param name="ip">电视墙ip</param>
        /// <param name="port">电视墙端口</param>
        void RegisterTVSServer(string ip, int port);

        /// <summary>
        /// 反注册电视墙网管
        /// </summary>
        void UnRegisterTVSServer();
        /// <summary>
        /// 向电视墙服务器异步发送协议
        /// </summary>
        /// <param name="strData">协议</param>
        /// <param name="data">自定义对象</param>
        /// <param name="eh">事件响应处理器</param>
        /// <returns>请求编号</returns>
        int AsyncProcessToScreenWall(string strData, object data, EventHandler<AsyncProcessCompletedEventArgs> eh);

        /// <summary>
        /// Takes a complete XML string and returns an int result.
        /// </summary>
        int SendResponseData(string xml);

        /// <summary>
        /// 已过期
        /// </summary>
        [Obsolete]
        event EventHandler<ProtocolEventArgs> CallBack;
    }

    #region 客户端类型
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// The numeric value is part of the protocol and must not be changed.
        /// </summary>
        ZXVNMS35 = 2,
    }
    #endregion

   public interface IVerifyLoginInfo
   {
       /// <summary>
       /// 验证登录信息
       /// </summary>
       /// <param name="cmsIP"></param>
       /// <param name="cmsPort"></param>
       /// <param name="userName"></param>
       /// <param name="pswd"></param>
       /// <param name="routeName"></param>
       /// <returns>true代表验证通过,false代表验证不通过</returns>
        bool VerifyLoginInfo(string cmsIP, int cmsPort, string userName, string pswd, string routeName);
        /// <summary>
        /// A code and display text that describe the verifier's verification type.
        /// </summary>
        int VerificationTypeCode { get;}
        string VerificationTypeText { get;}
       
 }
}
