/*
 * Loads the cameras of this route and places each one in its office. Each camera is also related
 * to the front-end device named in parent_device_id, which is found by searching the items of
 * every loaded office. The query itself is not wrapped in a try, so a failed request or a missing
 * result table reaches the caller. Each row, however, has its own try, so a bad row is logged by
 * its device_id and skipped while the other rows go on. The proxy timeout is not changed here.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 摄像机加载
    /// </summary>
    class CameraDevicesLoginLoader:AbstractLoginLoader
    {
        private Route m_Route;
        public CameraDevicesLoginLoader(Route route)
        {
            m_Route = route;
        }
        public override void Load()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50315);
            ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
            // An empty LoginID makes the request use the logged-in user's ID.
            if (m_Route.LoginID == "")
            {
                req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                req.AddAttribute("user_id", m_Route.LoginID);
            }
            req.AddAttribute("device_kind", (int)DeviceKind.Camera);

            //查找对应的用户路由
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_CAMERA_DEVICE_RES"];

                foreach (DataRow row in dt.Rows)
                {
                    CameraDevice device = new CameraDevice();
                    device.Name = row["device_name"].ToString();
                    try
                    {
                    //设备ID
                    device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                    // If inport is not numeric, this line throws, and the row is dropped by the
                    // per-row catch.
                    device.Port = Convert.ToInt32(row["inport"].ToString());
                    device.IncludedRoute = m_Route;
                    //设备类型
                    if(dt.Columns.Contains("category_id") && m_Route.CmsType==Route.CmsEnum.Primary)
                    {
                        device.Category = ModuleManager.Instance.AllCategories[row["category_id"].ToString()];
                    }

                    device.PrivilegeFlag = row["privilege_flag"].ToString();
                    // Only the exact string "1" makes the camera controllable. Any other value,
                    // such as "0", "true" or an empty string, gives false.
                    device.IsControl = (row["is_controlable"].ToString()) == "1" ? true : false;
                    

                    //坐标
                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    device.Location = new Point(x, y);

                    Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                    // When the office lookup gives null, the camera is never added anywhere and no
                    // parent relation is made.
                    if (office != null)
                    {
                        device.ParentOffice = office;
                        office.Items.Add(device);

                        //关联前端设备
                        string strParentDevice = RouteService.IDWithRoute(row["parent_device_id"].ToString(),m_Route);

                        // Offices are searched in order, and the first one holding an item under
                        // the combined parent ID that is a Device gets the relation. If no office
                        // holds one, the camera stays unlinked.
                        foreach (Office officeTemp in ModuleManager.Instance.Offices)
                        {
                            Device deviceTemp = officeTemp.Items[strParentDevice] as Device;
                            if (deviceTemp != null)
                            {
                                new MasterRelation(deviceTemp, device);
                                break;
                            }
                        }
                    }
                }
                    catch (Exception ex)
                    {
                        // Only the raw device_id is logged; the exception message itself is not
                        // recorded.
                        LoggingService.Debug(row["device_id"].ToString());
                    }
            }
            }
        }
    }
}
