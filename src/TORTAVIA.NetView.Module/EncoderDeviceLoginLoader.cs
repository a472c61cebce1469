/*
 * Loads the encoder devices a route reports for a user and adds them to their offices. The camera,
 * DI and DO loaders later search those offices for parent encoders. Load sends the 50315
 * IE_DEVICETREE_QUERY with device_kind set to Encoder to the route's proxy. It maps each
 * IE_ENCODER_DEVICE_RES row onto an EncoderDevice, with type, manufacturer, IP, raw state and map
 * position. Each row is handled in its own try, so a bad row is logged and the loop continues.
 */
using System;
using System.Data;
using System.Drawing;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



namespace TORTAVIA.NetView.Module
{
    //编码器设备载入器
    public class EncoderDeviceLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy is queried and whose identity qualifies the device and office IDs.
        /// </summary>
        private Route m_Route;
        public EncoderDeviceLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50315);
            //获取中心下所有符合用户访问区域授权的设备：编码器设备
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            //如果设备区域访问授权
            if (m_Route.LoginID == "")
            { node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID); }
            else
            {
                node.AddAttribute("user_id", m_Route.LoginID);
            }
            //获取设备类型为编码器类型的设备
            node.AddAttribute("device_kind", (int) DeviceKind.Encoder);
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            //如果协议返回不为空
            if (ds != null)
            {
                //获取合适用户授权区域的所有编码器设备返回表
                DataTable resTable = ds.Tables["IE_ENCODER_DEVICE_RES"];
                EncoderDevice encoderDevice;
                foreach (DataRow row in resTable.Rows)
                {
                    try
                    {
                        encoderDevice = new EncoderDevice();
                        //取得设备ID
                        if (row["device_id"].ToString().Trim() != "")
                        {
                            // Rows whose device_id is blank or only spaces are skipped with no log
                            // entry. The blank check trims, but the ID stored here is built from
                            // the untrimmed value.
                            encoderDevice.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                            //检查不可见设备，如果设备不可见就跳过
                            if (CheckVisiable<EncoderDevice>(encoderDevice.ID))
                            {
                                continue;
                            }
                            //取得设备名称
                            encoderDevice.Name = row["device_name"].ToString();

                            //获取设备控制权级别
                            encoderDevice.PrivilegeFlag = row["privilege_flag"].ToString();
                            //获取设备状态
                            encoderDevice.m_DBState = row["encoder_state"].ToString();

                            //取得设备类型
                            string deviceType = row["device_type"].ToString().Trim();
                            //取得设备IP地址
                            encoderDevice.IP = row["ip_address"].ToString().Trim();
                            //得到设备厂家
                            if (resTable.Columns.Contains("manufacture_id"))
                            {
                                // The manufacturer list is chosen by this device's DeviceKind and
                                // keyed by the raw manufacture_id; the lookup runs only when the
                                // response has that column.
                                encoderDevice.Manufacture =
                                    Manufacture.GetManufacturesByType(encoderDevice.DeviceKind)[row["manufacture_id"].ToString()];
                            }

                            //编码器设备类型为通过设备类型查询得到的设备类型属性
                            encoderDevice.DeviceType = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[deviceType];
                            //设备在地图的坐标
                            int x = Convert.ToInt32(row["x"].ToString().Trim());
                            int y = Convert.ToInt32(row["y"].ToString().Trim());
                            encoderDevice.Location = new Point(x, y);
                            //获取设备的局站ID
                            Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                            //设置设备所属局站
                            if (office != null)
                            {
                                encoderDevice.ParentOffice = office;
                                // IncludedRoute is set only when the office is found. An encoder
                                // is reachable by the other loaders only through the office items
                                // it is added to here.
                                encoderDevice.IncludedRoute = m_Route;
                                office.Items.Add(encoderDevice);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // The debug entry is the raw device_id followed directly by the name, with
                        // no separator; for example, "12" and "Gate" give "12Gate".
                        LoggingService.Debug(row["device_id"].ToString() + row["device_name"].ToString());
                    }
                }
            }
        }
    }
}
