/*
 * Loads the decoder devices a route reports and adds each one to its office. Load sends the shared
 * 50315 IE_DEVICETREE_QUERY with device_kind set to Decoder to the route's proxy and reads
 * IE_DECODER_DEVICE_RES. Decoders get no encoder link and no IncludedRoute here.
 */
using System;
using System.Data;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



namespace TORTAVIA.NetView.Module
{
    //解码器加载
    public class DecoderDeviceLoginLoader : AbstractLoginLoader
    {

        private Route m_Route;

        public DecoderDeviceLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {

            ProtocolBuilder proto = new ProtocolBuilder(50315);
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            // This is always the logged-in user's ID; this loader does not consult m_Route.LoginID
            // as the other route loaders do.
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("device_kind", (int) DeviceKind.Decoder);
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            if (ds != null)
            {
                DataTable resTable = ds.Tables["IE_DECODER_DEVICE_RES"];
                DecoderDevice decoderDevice;
                // There is no per-row try, so a non-integer x or y throws out of Load and ends the
                // loop.
                foreach (DataRow row in resTable.Rows)
                {
                    decoderDevice = new DecoderDevice();
                    decoderDevice.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
					//	检查不可见设备，如果设备不可见就跳过
                    if (CheckVisiable<DecoderDevice>(decoderDevice.ID))
					{
						continue;	
					}
                    decoderDevice.Name = row["device_name"].ToString();
                    decoderDevice.PrivilegeFlag = row["privilege_flag"].ToString();

                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    decoderDevice.Location = new System.Drawing.Point(x, y);
                    //获取设备的局站ID
                    Office office =
                        ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                    //设置解码器对象的局站属性
                    if (office != null)
                    {
                        decoderDevice.ParentOffice = office;
                        office.Items.Add(decoderDevice);
                    }
                    else
                    {
                        // A decoder with no office is logged by name and route-qualified ID, then
                        // left unattached.
                        LoggingService.Error("该解码器的局站获取为空：" + decoderDevice.Name + "[" + decoderDevice.ID + "]");
                    }
                }
            }
        }

    }
}
