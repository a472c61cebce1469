/*
 * Sends a one-node ping request for a device through that device's route. The reply's error code
 * is turned into a PingResult, which is shown to the user and returned.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 通过中心服务器Ping一个设备（55971 IE_SYSTEM_PING），结果以消息框给出
    /// </summary>
    public static class PingService
    {
        public static PingResult Ping(IPingable device)
        {
            ProtocolBuilder builder = new ProtocolBuilder(55971);
            ProtocolNode ping = builder.CreateNode("IE_SYSTEM_PING");
            ProtocolNode nodeNumber = ping.CreateNode("node_number");
            nodeNumber.Value = "1";
            ProtocolNode node = ping.CreateNode("node1");
            node.AddAttribute("device_id", RouteService.IDWithoutRoute(device.ID));
            // Platform devices are sent as type 1 and every other device as type 2.
            node.AddAttribute("device_type", device is PlatformDevice ? 1 : 2);

            // NoReceive remains when the reply has no Ping row. Any exception while sending or
            // reading is logged and becomes Fault.
            PingResult result = PingResult.NoReceive;
            try
            {
                // Only SubItem devices go through the proxy for their route path; all others use
                // the default proxy.
                string route = device is SubItem ? (device as SubItem).IncludedRoute.RoutePath : null;
                DataSet ds = route == null ? DataService.Proxy.ProcessToDataSet(builder.GetXML())
                    : DataService.GetProxy(route).ProcessToDataSet(builder.GetXML());
                if (ds != null && ds.Tables["Ping"] != null && ds.Tables["Ping"].Rows.Count > 0)
                {
                    // The errorcode number is cast straight to PingResult, so a code with no
                    // member shows in the message as its number.
                    result = (PingResult)Convert.ToInt32(ds.Tables["Ping"].Rows[0]["errorcode"]);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("Ping " + device.Name + " 失败", ex);
                result = PingResult.Fault;
            }
            MessageService.ShowMessage(device.Name + ": " + result.ToString());
            return result;
        }
    }
}
