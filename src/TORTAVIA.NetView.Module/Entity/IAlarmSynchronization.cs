/*
 * Sends an asynchronous request to resynchronize a device's alarms and reports the outcome to an
 * optional callback.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 告警同步完成后的回调，error为null表示服务器已接受同步请求。
    /// 同步结果（清除数、发生数）由服务器以51417通知，经ModuleManager.AlarmSynchronized事件给出。
    /// </summary>
    public delegate void AlarmSynchronizationCallBack(IAlarmSynchronization device, Exception error);

    /// <summary>
    /// 可向服务器请求重新同步告警的设备
    /// </summary>
    public interface IAlarmSynchronization : IIDName
    {
        void Synchronization(AlarmSynchronizationCallBack callback);
    }

    /// <summary>
    /// 发送告警同步请求
    /// </summary>
    public static class SynchronizationHelper
    {
        public static void DoSynchronization(IAlarmSynchronization device, AlarmSynchronizationCallBack callback)
        {
            ProtocolBuilder pb = new ProtocolBuilder(51415);
            ProtocolNode node = pb.CreateNode("parameters");
            // The request carries the ID with its route part removed, while AsyncProcess is given
            // the full device.ID and the device itself.
            node.AddAttribute("device_id", RouteService.IDWithoutRoute(device.ID));
            DataService.Proxy.AsyncProcess(device.ID, pb.GetXML(), device,
                delegate(object sender, AsyncProcessCompletedEventArgs e)
                {
                    // A failure is logged first. The callback then receives the same error object,
                    // and a null callback is simply skipped.
                    if (e.Error != null)
                    {
                        LoggingService.Error("告警同步失败:" + device.Name, e.Error);
                    }
                    if (callback != null)
                    {
                        callback(device, e.Error);
                    }
                });
        }
    }
}
