/*
 * Registers one process-wide native video-frame callback with the player COM class and passes each
 * frame on to managed handlers. OnLoginStartVideoCallback installs the callback once and hooks
 * logout. AddHandlerInternal takes effect only after that. On logout the native pointer is
 * unregistered, all handlers are dropped and a later start is allowed again. Every delivered frame
 * goes through OnVideoCallBackAll, which passes its arguments on unchanged.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using NETVIEWPLAYERADVLib;

namespace VideoCallback
{
    /// <summary>
    /// 回调接口类
    /// </summary>
    public class VideoCallback
    {
        //卡片盒中加载界面开始执行回调
        public static void OnLoginStartVideoCallback()
        {
            // The flag stops a second start from registering again or subscribing to Logouted
            // twice.
            if (!callbackStarted)
            {
                StartCallback();
                callbackStarted = true;
                //当退出时停止回调操作
                TORTAVIA.NetView.Module.ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            }
        }

        /// <summary>
        /// 局部回调处理函数指针注册方法
        /// </summary>
        private static void StartCallback()
        {
            // The delegate is created once and kept in a static field, so the pointer given to
            // native code points at a live delegate across restarts.
            if (m_VideoCallBack == null)
                m_VideoCallBack = new VideoCallBackPtototype(OnVideoCallBackAll);
            GC.KeepAlive(m_VideoCallBack);
            // The pointer is narrowed to a 32-bit int because SetAnalyzeCallBack takes an int.
            SetCallback((Marshal.GetFunctionPointerForDelegate(m_VideoCallBack).ToInt32()));
            LoggingService.Debug("设置全局视频回调！");
        }

        /// <summary>
        /// 停止全局回调
        /// </summary>
        public static void StopCallback()
        {
            // Passing 0 clears the registered entry point; the delegate stays in m_VideoCallBack
            // so StartCallback can reuse it.
            SetCallback(0);//将回调入口函数指针设置为0
            GC.KeepAlive(m_VideoCallBack);
            LoggingService.Debug("停止全局视频回调！");
        }

        /// <summary>
        /// 设置全局回调参数
        /// </summary> 
        /// <param name="handler"></param>
        private static void SetCallback(int handler)
        {
            try
            {
                // A new COM object is created on each call. Errors are logged and swallowed, so
                // callers cannot tell whether registration succeeded.
                ExtendNetViewClass netViewClass = new ExtendNetViewClass();
                netViewClass.SetAnalyzeCallBack(handler);
            }
            catch (COMException comEx)
            {
                LoggingService.Error(comEx);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// 退出时
        /// </summary>
        private static void Instance_Logouted(object sender, EventArgs e)
        {
            StopCallback();
            // Because the handlers are cleared, every subscriber must call AddHandlerInternal
            // again after the next start.
            CallbackHandlerInternal = null;
            callbackStarted = false;
            TORTAVIA.NetView.Module.ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
        }

        /// <summary>
        /// 全局视频回调函数
        /// </summary>
        public delegate Int32 VideoCallBackPtototype([MarshalAs(UnmanagedType.AnsiBStr)]string cameraID, int bufferPtr,
                            int size, int width, int height, int puType);

        /// <summary>
        /// 全局回调处理函数
        /// </summary>
        /// <param name="cameraID"></param>
        /// <param name="bufferPtr"></param>
        /// <param name="size"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="puType"></param>
        private static int OnVideoCallBackAll(string cameraID, int bufferPtr, int size, int width, int height, int puType)
        {
            // Frames are ignored when the callback is stopped or no handler is attached; native
            // code always gets 0 back.
            if (callbackStarted && CallbackHandlerInternal != null)
                CallbackHandlerInternal(cameraID, bufferPtr, size, width, height, puType);
            return 0;
        }

        private static bool callbackStarted = false;//判断全局回调是否已经被启动

        private static VideoCallBackPtototype m_VideoCallBack;//委托句柄指针

        private static VideoCallBackPtototype CallbackHandlerInternal;

        /// <summary>
        /// 增加自己的回调函数
        /// </summary>
        public static void AddHandlerInternal(VideoCallBackPtototype handler)
        {
            LoggingService.Debug("新加入的回调函数处理器：" + handler.ToString());
            // Handlers passed in before the callback has started are not stored.
            if (callbackStarted)
                CallbackHandlerInternal += handler;
        }

        /// <summary>
        /// 去除自己的回调函数
        /// </summary>
        /// <param name="handler"></param>
        public static void RemoveHandlerInternal(VideoCallBackPtototype handler)
        {
            LoggingService.Debug("去除的回调函数处理器：" + handler.ToString());
            // Removal works whether or not the callback is running; removing a handler that was
            // never added leaves the list unchanged.
            CallbackHandlerInternal -= handler;
        }

    }
}
