/*
 * Keeps one process-wide table from camera ID to stream address, guarded by a single lock.
 * InitService creates the table once. InitDeviceList fills it from the manager's cameras, working
 * out each address with GetStreamAddress. ClearDevice empties the table but keeps the dictionary,
 * so a later fill reuses the same instance.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 本地媒体代理的设备表：本地数据库中的摄像头，按摄像头ID记下它的取流地址
    /// （选定的RTSP地址，没有时为编码器的IP、端口和通道）。
    /// </summary>
    public static class LocalProxyService
    {
        /// <summary>
        /// Every access to m_Devices shown here happens under this lock, including the lazy
        /// creation in InitService.
        /// </summary>
        static readonly object lockObject = new object();
        /// <summary>
        /// Null until InitService runs; ClearDevice allows for that state by checking for null
        /// before clearing.
        /// </summary>
        static Dictionary<string, string> m_Devices;

        /// <summary>
        /// 准备设备表，已经准备好时保留其中的设备。
        /// </summary>
        public static void InitService()
        {
            lock (lockObject)
            {
                // The check is made inside the lock, so two concurrent first calls create only one
                // dictionary.
                if (m_Devices == null)
                {
                    m_Devices = new Dictionary<string, string>();
                    LoggingService.Info("本地媒体代理服务已启动");
                }
            }
        }

        /// <summary>
        /// 把摄像头写入设备表：本地登录时是全部摄像头，否则只是本地数据库路由下的摄像头。
        /// </summary>
        public static void InitDeviceList(bool isLocalLogin)
        {
            // InitService takes and releases the lock on its own, so it finishes before this
            // method takes the lock again.
            InitService();
            lock (lockObject)
            {
                foreach (CameraDevice cd in ModuleManager.Instance.GetAllItems<CameraDevice>())
                {
                    // With a centre login only cameras on the local database route are added.
                    // Entries are overwritten by ID and never removed here, so cameras that are
                    // absent on a later call stay in the table unless ClearDevice ran first.
                    if (!isLocalLogin && !(cd.IncludedRoute is LocalDBRoute))
                    {
                        continue;
                    }
                    m_Devices[cd.ID] = GetStreamAddress(cd);
                }
                LoggingService.Info("本地媒体代理的设备数：" + m_Devices.Count);
            }
        }

        static string GetStreamAddress(CameraDevice cd)
        {
            LocalCamera lc = cd as LocalCamera;
            if (lc != null && !string.IsNullOrEmpty(lc.SelectedRTSPURL))
            {
                return lc.SelectedRTSPURL;
            }
            EncoderDevice ed = cd.EncoderDevice;
            // The fallback form is "IP:ListenPort/Port". For example, listen port 8000 and camera
            // port 3 give "<IP>:8000/3". A camera with no encoder maps to an empty string.
            return ed == null ? "" : string.Format("{0}:{1}/{2}", ed.IP, ed.ListenPort, cd.Port);
        }

        /// <summary>
        /// 清空设备表。
        /// </summary>
        public static void ClearDevice()
        {
            lock (lockObject)
            {
                if (m_Devices != null)
                {
                    m_Devices.Clear();
                }
            }
        }
    }
}
