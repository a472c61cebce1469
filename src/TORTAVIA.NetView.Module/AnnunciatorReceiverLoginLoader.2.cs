/*
 * Loads the receiver stations of this route from the device tree query and adds each one to its
 * office. Receivers are not linked to any parent device, so they can load first and serve as the
 * parents that the host loader looks up afterwards. The timeout and error handling match the other
 * route loaders: 10 during the query, 60 again in finally, and any exception is logged and ends
 * the load.
 */
using System;
using System.Data;
using System.Drawing;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 接警台加载
    /// </summary>
    class AnnunciatorReceiverLoginLoader:AbstractLoginLoader
    {
        private Route m_Route;
        public AnnunciatorReceiverLoginLoader(Route route)
        {
            m_Route = route;
        }
        public override void Load()
        {
            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder pb = new ProtocolBuilder(50315);
                ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
                // When the route has no LoginID of its own, the current user's ID is sent instead.
                if (m_Route.LoginID == "")
                {
                    req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    req.AddAttribute("user_id", m_Route.LoginID);
                }
                req.AddAttribute("device_kind", (int)DeviceKind.Receiver);

                //查找对应的用户路由
                DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());
                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_RECEIVER_DEVICE_RES"];

                    foreach (DataRow row in dt.Rows)
                    {
                        AnnunciatorReceiver device = new AnnunciatorReceiver();

                        device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                        device.Name = row["device_name"].ToString();
                        device.PrivilegeFlag = row["privilege_flag"].ToString();

                        // Trimmed text is parsed to integers. A bad value throws and stops all
                        // remaining rows.
                        int x = Convert.ToInt32(row["x"].ToString().Trim());
                        int y = Convert.ToInt32(row["y"].ToString().Trim());
                        device.Location = new Point(x, y);

                        // The office ID is combined with the route in the same way as the device
                        // ID, so only offices stored under that combined form match.
                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                        device.ParentOffice = office;

                        // Unlike ID, OwnerID keeps the raw receiver_id without combining it with
                        // the route.
                        device.OwnerID = row["receiver_id"].ToString();
                        device.IncludedRoute = m_Route;

                        office.Items.Add(device);
                    }
                }
            }
            catch (Exception ex)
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
