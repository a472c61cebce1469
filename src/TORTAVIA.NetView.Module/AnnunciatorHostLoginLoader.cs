/*
 * Loads the annunciator hosts visible to a route's login and attaches each one to its office and
 * its parent receiver. Load sends one device-tree query. For every row of the result table it
 * builds an AnnunciatorHost with route-qualified IDs and links it into the office's items, the
 * receiver's ChildAnnunciatorHost list and a MasterRelation. Receivers and offices are looked up
 * by ID, so they must already be loaded for the same route before this runs.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using System.Drawing;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
namespace TORTAVIA.NetView.Module
{
    class AnnunciatorHostLoginLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose proxy, login ID and ID prefix are used for every query and lookup in Load.
        /// </summary>
        Route m_Route;

        public AnnunciatorHostLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {

            try
            {
                DataService.Proxy.TimeOut = 10;
                ProtocolBuilder builder = new ProtocolBuilder(50315);

                ProtocolNode treeQueryNode = builder.CreateNode("IE_DEVICETREE_QUERY");

                // An empty LoginID falls back to the ID of the user logged in to the main context.
                if (m_Route.LoginID == "")
                {
                    treeQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    treeQueryNode.AddAttribute("user_id", m_Route.LoginID);
                }
                treeQueryNode.AddAttribute("device_kind", 71);
                AddDelayProtocalNode(treeQueryNode);

                System.Data.DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(builder.ToString());


                if (ds != null)
                {
                    System.Data.DataTable table = ds.Tables["IE_ANNUNCIATE_HOST_DEVICE_RES"];

                    // Any of these makes the loop throw: a missing result table, a row whose x or
                    // y is not an integer, or a row whose office or receiver cannot be resolved.
                    // The outer catch then logs the error and skips all remaining rows, while
                    // hosts already added stay in place.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        AnnunciatorHost item = new AnnunciatorHost();

                        item.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                        item.Name = row["device_name"].ToString();
                        item.PrivilegeFlag = row["privilege_flag"].ToString();
                        // Coordinates are trimmed before parsing, so " 120 " becomes 120.
                        int x = System.Convert.ToInt32(row["x"].ToString().Trim());
                        int y = System.Convert.ToInt32(row["y"].ToString().Trim());
                        item.Location = new Point(x, y);

                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                        item.ParentOffice = office;
                        // OwnerID keeps the raw host_id, not the route-qualified form used for ID.
                        item.OwnerID = row["host_id"].ToString();

                        AnnunciatorReceiver receiver = ModuleManager.Instance.GetAllItems<AnnunciatorReceiver>()[RouteService.IDWithRoute(row["connect_device"].ToString(), m_Route)];
                        item.ParentReceiver = receiver;
                        receiver.ChildAnnunciatorHost.Add(item);

                        item.UnitAddress.Name = row["name"].ToString();
                        item.UnitAddress.Address = row["address"].ToString();
                        item.UnitAddress.Linkman = row["link_man"].ToString();
                        item.UnitAddress.MobleNumber = row["mobile"].ToString();

                        item.IncludedRoute = m_Route;
                        // The relation is built with the receiver first and the new host second;
                        // the object isn't kept here.
                        new MasterRelation(receiver, item);
                        office.Items.Add(item);


                    }

                }
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.LoggingService.Debug(ex.Message);
            }
            finally
            {
                DataService.Proxy.TimeOut = 60;
            }


        }

    }
}
