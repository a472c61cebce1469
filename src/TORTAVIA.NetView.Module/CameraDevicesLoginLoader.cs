/*
 * Loads the camera devices a route reports for a user and places them in the in-memory office
 * tree. Load sends one IE_DEVICETREE_QUERY request under protocol code 50315 to the route's proxy.
 * It turns each row of the IE_CAMERA_DEVICE_RES table into a CameraDevice, attaches the camera to
 * its office and links it to its parent encoder with a MasterRelation. Offices are read from
 * ModuleManager.Instance.Offices and encoders from office items, so both must be loaded before
 * this runs; otherwise cameras end up with no office or no encoder link.
 */
using System;
using System.Data;
using System.Drawing;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;



namespace TORTAVIA.NetView.Module
{
    //摄像机设备载入器
    public class CameraDevicesLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy is queried and whose identity is folded into every device, office and
        /// encoder ID read from the response.
        /// </summary>
        private Route m_Route;
        public CameraDevicesLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            ProtocolBuilder proto = new ProtocolBuilder(50315);

            //获取中心下所有符合用户访问区域授权的设备：摄像机设备
            ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
            //如果设备区域访问授权
            if (m_Route.LoginID == "")
            { node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID); }
            else
            {
                node.AddAttribute("user_id", m_Route.LoginID);
            }
            //设置设备类型为摄像机类型设备
            node.AddAttribute("device_kind", (int) DeviceKind.Camera);
            // Adds the base loader's delay settings to the node; this must happen before
            // proto.ToString() on the next line captures the request text.
            this.AddDelayProtocalNode(node);
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(proto.ToString());
            //如果协议返回表不为空
            if (ds != null)
            {
                //获取符合用户授权区域的所有摄像机返回表
                DataTable resTable = ds.Tables["IE_CAMERA_DEVICE_RES"];
                CameraDevice cameraDevice;
                foreach (DataRow row in resTable.Rows)
                {
                    cameraDevice = new CameraDevice();
                    //获取设备名称
                    cameraDevice.Name = row["device_name"].ToString();
                    // Each row has its own try. A bad row, such as a non-numeric inport, x or y
                    // that makes Convert.ToInt32 throw FormatException, is logged at Debug level
                    // by its raw device_id, and the loop goes on. Steps already done for that row
                    // are not undone: if the failure comes after office.Items.Add, the camera
                    // stays in the office.
                    try
                    {
                        // Response IDs are route-local. IDWithRoute qualifies them with the route,
                        // and office_id and parent_device_id get the same conversion below so the
                        // lookups compare like with like.
                        cameraDevice.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                        //检查不可见设备，如果设备不可见就跳过
                        if (CheckVisiable<CameraDevice>(cameraDevice.ID))
                        {
                            continue;
                        }
                        //获取摄像机绑定编码器的端口
                        cameraDevice.Port = Convert.ToInt32(row["inport"].ToString());

                        cameraDevice.IncludedRoute = m_Route;

                        //摄像机设备归属第三方
                        if (resTable.Columns.Contains("category_id") && m_Route.CmsType == Route.CmsEnum.Primary)
                        {
                            // Category is taken only when the response has a category_id column
                            // and the route is the primary CMS; on other routes Category stays
                            // unset.
                            cameraDevice.Category = ModuleManager.Instance.AllCategories[row["category_id"].ToString()];
                        }
                        //获取设备类型
                        if (resTable.Columns.Contains("device_type"))
                        {
                            // device_type is trimmed before the lookup, so a padded type code
                            // finds the same entry as the bare one; it is read only when the
                            // column exists.
                            cameraDevice.DeviceType = CameraDevice.CameraDeviceType.CameraDeviceTypes[row["device_type"].ToString().Trim()];
                        }
                        //获取设备权限级别
                        cameraDevice.PrivilegeFlag = row["privilege_flag"].ToString();
                        //摄像机可控
                        cameraDevice.IsControl = row["is_controlable"].ToString() == "1";
                        //摄像机对应位置坐标
                        int x = Convert.ToInt32(row["x"].ToString().Trim());
                        // y is parsed like x: trimmed, then passed to Convert.ToInt32, which
                        // throws on a blank or fractional value and sends the row to the catch.
                        int y = Convert.ToInt32(row["y"].ToString().Trim());
                        cameraDevice.Location = new Point(x, y);
                        //获取摄像机的局站ID
                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                        //将摄像机设备对象设置所属的局站
                        if (office != null)
                        {
                            // A camera whose office is not found gets no parent, is added to no
                            // office and gets no encoder link; nothing here stores it.
                            cameraDevice.ParentOffice = office;
                            //将摄像机添加到所属局站的摄像机集合中
                            office.Items.Add(cameraDevice);

                            //如果协议返回摄像机对应编码器字符不为空
                            String camera = RouteService.IDWithRoute(row["parent_device_id"].ToString(), m_Route);
                            //找到摄像机设备对象对应的父设备编码器
                            EncoderDevice parentDevice = office.Items.SingleOf<EncoderDevice>(camera);
                            if (parentDevice == null)
                            {
                                // The camera's own office is searched for the encoder first. When
                                // that fails, all encoders under the route's RootOffice are
                                // searched, which finds an encoder that sits in a different
                                // office.
                                parentDevice = ModuleItemHelper.GetItems<EncoderDevice>(m_Route.RootOffice).SingleOf<EncoderDevice>(camera);
                            }

                            if (parentDevice != null)
                            {
                                // The new MasterRelation is not kept in a variable; a camera with
                                // no matching encoder simply gets no relation.
                                new MasterRelation(parentDevice, cameraDevice);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        LoggingService.Debug(row["device_id"].ToString());
                    }
                }
            }
        }
    }
}
