/*
 * Queries the device tree for host devices over the proxy of this loader's route. Each result row
 * becomes an AnnunciatorHost that is attached to its office and to its receiver, with a
 * MasterRelation between host and receiver. Receivers are looked up among items that are already
 * loaded, so receivers for this route must be loaded before this runs. An exception from the query
 * or from any row is logged at debug level and ends the load, and hosts added before that row stay
 * in place.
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
    /// 接警服务器设备加载
    /// </summary>
    class AnnunciatorHostLoginLoader : AbstractLoginLoader
    {
        private Route m_Route;

        public AnnunciatorHostLoginLoader(Route route)
        {
            m_Route = route;
        }
        public override void Load()
        {
            try
            {
                // The timeout is lowered to 10 only for this query, and the finally block sets it
                // back to 60 whether the load succeeds or fails.
                DataService.Proxy.TimeOut = 10;
                ProtocolBuilder pb = new ProtocolBuilder(50315);
                ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
                // When LoginID is empty, the logged-in user's ID is sent; otherwise the route's
                // own login ID is sent.
                if (m_Route.LoginID == "")
                {
                    req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    req.AddAttribute("user_id", m_Route.LoginID);
                }
                req.AddAttribute("device_kind", (int)DeviceKind.Host);

                //查找对应的用户路由
                DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());

                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_ANNUNCIATE_HOST_DEVICE_RES"];

                    foreach (DataRow row in dt.Rows)
                    {
                        AnnunciatorHost device = new AnnunciatorHost();

                        device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                        device.Name = row["device_name"].ToString();
                        device.PrivilegeFlag = row["privilege_flag"].ToString();

                        // Coordinates are trimmed before parsing, so padded values such as " 12 "
                        // parse. A blank or non-numeric value throws here and ends the whole load.
                        int x = Convert.ToInt32(row["x"].ToString().Trim());
                        int y = Convert.ToInt32(row["y"].ToString().Trim());
                        device.Location = new Point(x, y);

                        // The office ID goes through IDWithRoute in the same way as the device ID,
                        // so the lookup uses the same route-combined form.
                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                        device.ParentOffice = office;
                        device.OwnerID = row["host_id"].ToString();


                        // The receiver must already be among the loaded AnnunciatorReceiver items
                        // under its IDWithRoute key. The host is linked both ways: the receiver is
                        // its parent, and the host is added to the receiver's ChildAnnunciatorHost
                        // list.
                        AnnunciatorReceiver deviceTemp = ModuleManager.Instance.GetAllItems<AnnunciatorReceiver>()
                            [RouteService.IDWithRoute(row["connect_device"].ToString(),m_Route)];
                        device.ParentReceiver = deviceTemp;
                        deviceTemp.ChildAnnunciatorHost.Add (device);


                        device.UnitAddress.Name = row["name"].ToString();
                        device.UnitAddress.Address = row["address"].ToString();
                        device.UnitAddress.Linkman = row["link_man"].ToString();
                        device.UnitAddress.MobleNumber = row["mobile"].ToString();
                        device.IncludedRoute = m_Route;
                        new MasterRelation(deviceTemp,device);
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
