using System;
using System.Text;

using System.Runtime.InteropServices;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    /// <summary>
    /// 以字符串的形式返回协议
    /// </summary>
    /// <param name="p">协议</param>
    /// <param name="Len">协议长度</param>
    /// <param name="ptr">其它数据，一般用作识别数据</param>
    internal delegate void OnGetDataByIntPtr(IntPtr p, int Len, IntPtr ptr);

    /// <summary>
    /// 以字符串的形式返回协议
    /// </summary>
    /// <param name="p">协议</param>
    /// <param name="Len">协议长度</param>
    /// <param name="ptr">其它数据，一般用作识别数据</param>
    internal delegate void OnGetDataByString([MarshalAs(UnmanagedType.LPStr)] string p, int Len, IntPtr ptr);

    /// <summary>
    /// 以动态数组的形式返回协议
    /// </summary>
    /// <param name="sb"></param>
    /// <param name="Len"></param>
    /// <param name="ptr"></param>
    internal delegate void OnGetDataByStringBuilder([MarshalAs(UnmanagedType.LPStr)] StringBuilder sb, int Len, IntPtr ptr);

    /// <summary>
    /// 代理
    /// </summary>
    public delegate void SendToCallbackByIntPtr(IntPtr sb, int len, int handle, IntPtr ptr, int errorcode);


    /// <summary>
    /// Unlike SendToCallbackByIntPtr, the handle comes last and there is no error-code parameter,
    /// so the order must match the native signature.
    /// </summary>
    public delegate void SendToScreenWallCallbackByIntPtr(IntPtr sb, int len, IntPtr ptr, int handle);
    /// <summary>
    /// 异步回调函数
    /// </summary>
    /// <param name="sb">响应信息</param>
    /// <param name="len">响应信息长度</param>
    /// <param name="ptr">需自定义对象</param>
    public delegate void OnGetRecvCallback([MarshalAs(UnmanagedType.LPTStr)] StringBuilder sb, int len, IntPtr ptr);


    /// <summary>
    /// The callback handler value is passed in by the library with each pushed message.
    /// </summary>
    public delegate void OnRecvWithResponseCallBackByIntPtr(IntPtr sb, int len, IntPtr ptr, int callbackhandler);
}
