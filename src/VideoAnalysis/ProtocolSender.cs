/*
 * Turns an analysis result into an alarm message and sends it through the data service proxy.
 * SendProtocolAsync builds the message with BuildProtocol and sends it asynchronously, passing the
 * CameraAnalysis as user state. AsyncCallBack receives the completion and uses the shared
 * resending list, guarded by a lock, to allow a single resend after a failure.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Utility.Base;
using ICSharpCode.Core;
using VideoAnalysis;

namespace VideoAnalysis
{
    public class ProtocolSender
    {
        /// <summary>
        /// Holds entries whose first send failed and whose one resend is still pending; a success
        /// or a second failure removes the entry.
        /// </summary>
        static readonly List<CameraAnalysis> resending = new List<CameraAnalysis>();
        /// <summary>
        /// Returns an empty string, which makes SendProtocolAsync skip sending, when the handle
        /// maps to no camera or GetAlarmType returns -1.
        /// </summary>
        static string BuildProtocol(CameraAnalysis ca, int alarmStatus)
        {
            CameraDevice cd = GeneralHelper.GetCamera(ca.Analysis.Handle);
            if (null == cd)
            {
                return string.Empty;
            }
            int alarmType = GeneralHelper.GetAlarmType(ca.Analysis.Handle);

            if (-1 == alarmType)
            {
                return string.Empty;
            }

            ProtocolBuilder builder = new ProtocolBuilder(51401);
            //<Action Len="4" type="INT32" desc="告警动作 [0:无抑制 1:抑制]"/>
            //<AlarmTime Len="19" type="STR" desc="告警时间:2009-02-03 12:36:31"/>
            //<AlarmType Len="4" type="INT32">
            //<EncoderId Len="4" type="INT32" desc="Camera所在的编码器"/>
            //<Channel Len="4" type="INT32" desc="Camera在编码器上的通道"/>
            //<DevKind Len="4" type="INT32" desc="设备类型:[4：Camera]"/>
            //<Level Len="4" type="INT32" desc="告警级别:[1:CRITICAL 2:MAJOR 3:MINOR 4:WARNING 5:INDETERMINATE]"/>
            ProtocolNode node = builder.CreateNode("IE_ALARM");
            // alarmStatus 0 becomes Action 1 and alarmStatus 1 becomes Action 0; any other value
            // leaves Action out of the node.
            if (0 == alarmStatus)
            {
                node.AddAttribute("Action", 1);
            }
            else if (1 == alarmStatus)
            {
                node.AddAttribute("Action", 0);
            }
            node.AddAttribute("AlarmTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            node.AddAttribute("AlarmType", alarmType);
            node.AddAttribute("EncoderId", cd.EncoderDevice.ID);
            node.AddAttribute("Channel", cd.Port);
            // DevKind and Level are fixed, so every alarm built here carries the same two values.
            node.AddAttribute("DevKind", 4);
            node.AddAttribute("Level", 1);

            return builder.GetXML();
        }

        public static void SendProtocolAsync(CameraAnalysis ca)
        {
            LoggingService.Debug("Prepare to send protocol");

            string protocolSend = BuildProtocol(ca, ca.AlarmStatus);
            if (string.Empty != protocolSend)
            {
                // The CameraAnalysis travels as user state and comes back in AsyncCallBack, which
                // needs it to send again.
                int nHandle = DataService.Proxy.AsyncProcess("111",
                    protocolSend, ca, AsyncCallBack);
                if (0 == ca.AlarmStatus)
                {
                    LoggingService.Warn("Send protocol async, protocol: " + protocolSend +
                     ", handle: " + nHandle.ToString());
                }
                else if (1 == ca.AlarmStatus)
                {
                    LoggingService.Warn("Send protocol async, protocol: " + protocolSend +
                    ", handle: " + nHandle.ToString());
                }
            }
        }

        /// <summary>
        /// On error the message is rebuilt, with a new AlarmTime and the current AlarmStatus, and
        /// sent again once. If that resend also fails, the error is logged and not sent again.
        /// </summary>
        public static void AsyncCallBack(object sender, AsyncProcessCompletedEventArgs ex)
        {
            if (null == ex.Error)
            {
                LoggingService.Debug("Analysis async callBack succeed");
                CameraAnalysis done = ex.UserState as CameraAnalysis;
                if (null != done)
                {
                    lock (resending)
                    {
                        // Clearing the marker on success means a later failure of the same entry
                        // gets its own resend.
                        resending.Remove(done);
                    }
                }
            }
            else
            {
                CameraAnalysis ca = ex.UserState as CameraAnalysis;
                if (null != ca)
                {
                    bool resent;
                    // Remove and Add run under one lock, so the check for an earlier failure and
                    // the marking of this one cannot interleave with another callback for the same
                    // entry.
                    lock (resending)
                    {
                        resent = resending.Remove(ca);
                        if (!resent)
                        {
                            resending.Add(ca);
                        }
                    }
                    if (resent)
                    {
                        LoggingService.Warn("Analysis async resend failed: " + ex.Error.Message);
                    }
                    else
                    {
                        SendProtocolAsync(ex.UserState as CameraAnalysis);
                    }
                }
            }
        }
    }
}
