/*
 * Loads the digital-output devices a route reports for a user. Load builds a DODevice from each
 * row of IE_DO_DEVICE_RES, attaches it to its office and links it under its encoder. It sends the
 * shared 50315 IE_DEVICETREE_QUERY with device_kind set to DigitalOutput to the route's proxy.
 * Offices and encoders must already be present, because both are looked up in
 * ModuleManager.Instance.Offices and office items. Unlike the DI loader, it reads no device_type.
 */
using System;
using System.Data;
using System.Drawing;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



namespace TORTAVIA.NetView.Module
{
    //开出量设备载入器
    public class DODevicesLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy is queried and whose identity qualifies every ID read from the
        /// response.
        /// </summary>
        private Route m_Route;
		
        public DODevicesLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50315);

            //获取中心下所有符合用户访问区域授权的设备：开出量设备
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            //如果设备区域访问授权
            if (m_Route.LoginID == "")
            { node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID); }
            else
            {
                node.AddAttribute("user_id", m_Route.LoginID);
            }
            //设置设备类型为开出量设备
            node.AddAttribute("device_kind", (int) DeviceKind.DigitalOutput);
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            //如果协议返回表不为空
            if (ds != null)
            {
                //获取符合用户授权区域的所有开出量设备返回表
                DataTable resTable = ds.Tables["IE_DO_DEVICE_RES"];


                DODevice deviceDo;
                // There is no per-row try. A non-integer do_port, x or y throws FormatException
                // out of Load and stops the rows that follow.
                foreach (DataRow row in resTable.Rows)
                {
                    deviceDo = new DODevice();
                    //获取设备名称
                    deviceDo.Name = row["device_name"].ToString();
                    // The ID is route-qualified, like office_id and encoder_deviceid, so lookups
                    // match the IDs stored by other loaders for this route.
                    deviceDo.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                    //检查不可见设备，如果设备不可见就跳过
                    if (CheckVisiable<DODevice>(deviceDo.ID))
                    {
                        continue;
                    }
                    //获取设备控制权级别
                    deviceDo.PrivilegeFlag = row["privilege_flag"].ToString();
                    //获取设备开出量端口
                    deviceDo.Port = Convert.ToInt32(row["do_port"].ToString());
                    //获取设备坐标位置
                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    deviceDo.Location = new Point(x, y);

                    //获取设备的局站ID
                    Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
					
                    //设置设备第三方归属
                    if (resTable.Columns.Contains("category_id") && m_Route.CmsType == Route.CmsEnum.Primary)
                    {
                        // Category is read only when the column exists and the route is primary.
                        deviceDo.Category = ModuleManager.Instance.AllCategories[row["category_id"].ToString()];
                    }
                    // IncludedRoute is set whether or not the office was found.
                    deviceDo.IncludedRoute = m_Route;
                    //设置开出量输出设备的所属局站对象
                    if (office != null)
                    {
                        // A device whose office is missing is not placed in any office and gets no
                        // encoder link.
                        deviceDo.ParentOffice = office;
                        //将设备开出量对象加入局站下的设备集合中
                        office.Items.Add(deviceDo);
						
                        //找到设备对象对应的父设备编码器
                        String encId = RouteService.IDWithRoute(row["encoder_deviceid"].ToString(), m_Route);
                        EncoderDevice encoderDevice = office.Items.SingleOf<EncoderDevice>(encId);
                        if (encoderDevice == null)
                        {
                            // The device's own office is searched for the encoder first, then all
                            // encoders under the route's RootOffice.
                            encoderDevice = ModuleItemHelper.GetItems<EncoderDevice>(m_Route.RootOffice).SingleOf<EncoderDevice>(encId);
                        }
						
                        //如果父编码器不为空，则将开出量设备通过编码器关联起来
                        if (encoderDevice != null)
                        {
                            // If no encoder is found, the device keeps only its office membership.
                            new MasterRelation(encoderDevice, deviceDo);
                        }
                    }
                }
            }
        }
    }
}
