/*
 * Loads alarm devices of this route from the device tree query. Each row becomes an Annunciator
 * that is placed in its office and linked to its host: the parent is set, the device is added to
 * the host's child list, and a MasterRelation is created. The host is taken from the loaded
 * AnnunciatorHost items, so hosts for this route must be loaded first, and their receivers before
 * them. The proxy timeout is held at 10 during the query and reset to 60 in finally. Any failure
 * is logged at debug level and stops the remaining rows.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 报警设备加载业务
    /// </summary>
    class AnnunciatorLoginLoader:AbstractLoginLoader
    {
        private Route m_Route;

        public AnnunciatorLoginLoader(Route route)
        {
            m_Route = route;
        }
        public override void Load()
        {
            // This line is set before the try, so if anything inside the try fails, the finally
            // still restores the timeout to 60.
            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder pb = new ProtocolBuilder(50315);
                ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
                // An empty LoginID means the request is sent with the logged-in user's ID instead
                // of a route-specific login.
                if (m_Route.LoginID == "")
                {
                    req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    req.AddAttribute("user_id", m_Route.LoginID);
                }
                req.AddAttribute("device_kind", (int)DeviceKind.Annunciator);

                //根据路由ID查找出对应的路由服务器
                DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());
             
                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_ANNUNCIATOR_DEVICE_RES"];

                    foreach (DataRow row in dt.Rows)
                    {
                        Annunciator device = new Annunciator();

                        device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                        device.Name = row["device_name"].ToString();
                        device.PrivilegeFlag = row["privilege_flag"].ToString();

                        // If x or y is empty or not numeric, Convert.ToInt32 throws, the outer
                        // catch logs it, and no later rows are loaded.
                        int x = Convert.ToInt32(row["x"].ToString().Trim());
                        int y = Convert.ToInt32(row["y"].ToString().Trim());
                        device.Location = new Point(x, y);

                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                        device.ParentOffice = office;

                        // The connect_device value goes through IDWithRoute and is then looked up
                        // among the loaded hosts, so the host must already be stored under that
                        // combined key.
                        AnnunciatorHost deviceTemp = ModuleManager.Instance.GetAllItems<AnnunciatorHost>()[RouteService.IDWithRoute(row["connect_device"].ToString(),m_Route)];
                        device.ParentHost = deviceTemp;
                        deviceTemp.ChildAnnunciator.Add(device);

                        // The defence area fields are copied straight from the row into the
                        // device's DetailPopedom, and the address column becomes its
                        // DetailAddress.
                        device.DetailPopedom.ID = row["defence_area_id"].ToString();
                        device.DetailPopedom.Name = row["defence_area_name"].ToString();
                        device.DetailPopedom.DetailAddress = row["address"].ToString();
                        device.IncludedRoute = m_Route;
                        // The state column is read inside its own try so that rows without it
                        // still load. If reading it fails, the error is only logged at info level,
                        // ArmState stays unset, and the loop goes on to add the device.
                        try
                        {
                            device.ArmState = row["state"].ToString();
                        }
                        catch (Exception ex)
                        {
                            LoggingService.Info("新版本添加字段--" + ex.Message);
                        }
                        new MasterRelation(deviceTemp, device);
                        office.Items.Add(device);
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingService.Debug(ex.Message);
            }
            finally
            {
                DataService.Proxy.TimeOut = 60;
            }
        }
    }
}
