/*
 * Loads the digital-input devices a route reports for a user. Load builds a DIDevice from each row
 * of IE_DI_DEVICE_RES, attaches it to its office and links it under its encoder. The request is
 * the same 50315 IE_DEVICETREE_QUERY the other device loaders send, with device_kind set to
 * DigitalInput. Offices and encoders must already be present, since both are looked up in what
 * earlier loaders put into ModuleManager.Instance.Offices and office items.
 */
using System;
using System.Data;
using System.Drawing;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



namespace TORTAVIA.NetView.Module
{
    //开入量设备载入器
    public class DIDevicesLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy is queried and whose identity qualifies the device, office and encoder
        /// IDs read below.
        /// </summary>
        private Route m_Route;
        public DIDevicesLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50315);

            //获取中心下所有符合用户访问区域授权的设备：开入量设备
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            //如果设备区域访问授权
            if (m_Route.LoginID == "")
            { node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID); }
            else
            {
                node.AddAttribute("user_id", m_Route.LoginID);
            }
            //设置设备类型为开入量设备
            node.AddAttribute("device_kind", (int) DeviceKind.DigitalInput);
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            //如果协议返回表不为空
            if (ds != null)
            {
                //获取符合用户授权区域的所有开入量设备返回表
                DataTable resTable = ds.Tables["IE_DI_DEVICE_RES"];


                DIDevice deviceDi;

                // There is no per-row try. A row whose di_port, x or y is not an integer throws
                // FormatException out of Load, and the rows after it are not read.
                foreach (DataRow row in resTable.Rows)
                {
                    deviceDi = new DIDevice();
                    //获取设备名称
                    deviceDi.Name = row["device_name"].ToString();
                    // The ID is route-qualified, like office_id and encoder_deviceid below, so IDs
                    // from different routes stay apart and the lookups use the same form.
                    deviceDi.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                    //检查不可见设备，如果设备不可见就跳过
                    if (CheckVisiable<DIDevice>(deviceDi.ID))
                    {
                        continue;
                    }
                    //获取设备控制权级别
                    deviceDi.PrivilegeFlag = row["privilege_flag"].ToString();
                    //获取设备开入量端口号
                    deviceDi.Port = Convert.ToInt32(row["di_port"].ToString());
                    deviceDi.IncludedRoute = m_Route;
                    // device_type is stored as the raw, untrimmed string, with no table lookup.
                    deviceDi.DIUseType = row["device_type"].ToString();

                    //设备第三方归属
                    if (resTable.Columns.Contains("category_id") && m_Route.CmsType == Route.CmsEnum.Primary)
                    {
                        // Category is set only when the category_id column exists and the route is
                        // primary.
                        deviceDi.Category = ModuleManager.Instance.AllCategories[row["category_id"].ToString()];
                    }

                    //设备在地图的坐标
                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    deviceDi.Location = new Point(x, y);

                    //获取设备的局站ID
                    Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                    //设置开入量设备的所属局站对象
                    if (office != null)
                    {
                        // A device whose office is unknown gets no parent and is added to no
                        // office.
                        deviceDi.ParentOffice = office;
                        //将设备开入量对象加入局站下的设备集合中
                        office.Items.Add(deviceDi);

                        //找到设备对象对应的父设备编码器
                        String encId = RouteService.IDWithRoute(row["encoder_deviceid"].ToString(), m_Route);
                        EncoderDevice encoderDevice = office.Items.SingleOf<EncoderDevice>(encId);
                        if (encoderDevice == null)
                        {
                            // The search order is the device's own office first, then every
                            // encoder under the route's RootOffice, which OfficeLoginLoader sets.
                            encoderDevice = ModuleItemHelper.GetItems<EncoderDevice>(m_Route.RootOffice).SingleOf<EncoderDevice>(encId);
                        }

                        //如果父编码器不为空，则将开入量设备通过编码器关联起来
                        if (encoderDevice != null)
                        {
                            // If no encoder is found, the device stays in its office but has no
                            // master relation.
                            new MasterRelation(encoderDevice, deviceDi);
                        }
                    }
                }
            }
        }
    }
}
