/*
 * Loads the switch-input devices of this route, each with its port, optional category and
 * coordinates, and adds each one to its office. Each device is then related to the encoder named
 * in encoder_deviceid, found by scanning all loaded offices, so encoders must be loaded first for
 * the link to be made.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 开关量输入设备加载
    /// </summary>
    class DIDevicesLoginLoader:AbstractLoginLoader
    {
        private Route m_Route;
        public DIDevicesLoginLoader(Route route)
        {
            m_Route = route;
        }
        /// <summary>
        /// Adds switch-input devices for this route. Nothing is caught here, so one bad row aborts
        /// the load and the exception reaches the caller; devices whose office is missing are skipped.
        /// </summary>
        public override void Load()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50315);
            ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
            // When the route carries no LoginID, the request is sent for the logged-in user.
            if (m_Route.LoginID == "")
            {
                req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                req.AddAttribute("user_id", m_Route.LoginID);
            }
            // The device kind selects which table the server fills; this loader reads only
            // IE_DI_DEVICE_RES.
            req.AddAttribute("device_kind", (int)DeviceKind.DI);
            //查找对应的用户路由
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_DI_DEVICE_RES"];
                
                foreach(DataRow row in dt.Rows)
                {
                    //开关量设备设备
                    DIDevice device = new DIDevice();
                    device.Name = row["device_name"].ToString();
                    device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                    device.PrivilegeFlag = row["privilege_flag"].ToString();
                    // The port comes from di_port, not from the inport column that cameras use. A
                    // non-numeric value throws out of Load.
                    device.Port = Convert.ToInt32(row["di_port"].ToString());
                    device.IncludedRoute = m_Route;
                    // The category is assigned only when the result has a category_id column and
                    // the route is Primary.
                    if(dt.Columns.Contains("category_id") && m_Route.CmsType==Route.CmsEnum.Primary)
                    {
                        device.Category = ModuleManager.Instance.AllCategories[row["category_id"].ToString()];
                    }

                    //坐标
                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    device.Location = new Point(x, y);

                    // A device whose office is not loaded for this route is skipped.
                    Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                    if (office == null)
                    {
                        continue;
                    }
                    device.ParentOffice = office;
                    office.Items.Add(device);

                    //关联编码器
                    string strEncoderDevice = RouteService.IDWithRoute(row["encoder_deviceid"].ToString(),m_Route);

                    // The first office whose Items has a Device under that key supplies the
                    // master, and the search stops there. If nothing matches, no relation is
                    // created.
                    foreach (Office officeTemp in ModuleManager.Instance.Offices)
                    {
                        Device deviceTemp = officeTemp.Items[strEncoderDevice] as Device;
                        if (deviceTemp != null)
                        {
                            new MasterRelation(deviceTemp,device);
                            break;
                        }
                    }
                }
            }
        }
    }
}
