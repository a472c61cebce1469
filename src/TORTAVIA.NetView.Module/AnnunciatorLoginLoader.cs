/*
 * Loads the annunciators for a route and hangs each one under its office and its parent
 * annunciator host. One device-tree query is sent through the route's proxy. Every result row
 * becomes an Annunciator with route-qualified IDs, defence-area details and, when the column
 * exists, an arm state. Each is then linked to the host's ChildAnnunciator list, a MasterRelation
 * and the office's items. Hosts and offices for the route must already be loaded, since both are
 * looked up by ID.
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
    class AnnunciatorLoginLoader : AbstractLoginLoader
    {
        Route m_Route;

        public AnnunciatorLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {

            // The timeout is set before the try, so the restore to 60 in finally always pairs with
            // it.
            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder(50315);

                ProtocolNode treeQueryNode = builder.CreateNode("IE_DEVICETREE_QUERY");

                if (m_Route.LoginID == "")
                {
                    treeQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    treeQueryNode.AddAttribute("user_id", m_Route.LoginID);
                }
                treeQueryNode.AddAttribute("device_kind", 72);
                AddDelayProtocalNode(treeQueryNode);

                System.Data.DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(builder.ToString());


                if (ds != null)
                {
                    System.Data.DataTable table = ds.Tables["IE_ANNUNCIATOR_DEVICE_RES"];

                    // The first row that throws ends the loop through the outer catch;
                    // annunciators added before it stay linked. A row throws on an unresolved
                    // office or host or a non-integer coordinate, and a missing table fails before
                    // any row is read.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        Annunciator item = new Annunciator();

                        item.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                        item.Name = row["device_name"].ToString();
                        item.PrivilegeFlag = row["privilege_flag"].ToString();
                        int x = System.Convert.ToInt32(row["x"].ToString().Trim());
                        int y = System.Convert.ToInt32(row["y"].ToString().Trim());
                        item.Location = new Point(x, y);

                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                        item.ParentOffice = office;

                        // connect_device holds the parent host's ID. It is route-qualified the
                        // same way as device_id, so it matches the IDs the host loader stored.
                        AnnunciatorHost host = ModuleManager.Instance.GetAllItems<AnnunciatorHost>()[RouteService.IDWithRoute(row["connect_device"].ToString(), m_Route)];
                        item.ParentHost = host;
                        host.ChildAnnunciator.Add(item);

                        item.DetailPopedom.ID = row["defence_area_id"].ToString();
                        item.DetailPopedom.Name = row["defence_area_name"].ToString();
                        item.DetailPopedom.DetailAddress = row["address"].ToString();
                        item.IncludedRoute = m_Route;
                        // A result without a state column makes the DataRow indexer throw an
                        // ArgumentException. This inner catch logs it at Info level and keeps the
                        // row, with ArmState not assigned.
                        try
                        {
                            item.ArmState = row["state"].ToString();
                        }
                        catch (Exception e)
                        {
                            ICSharpCode.Core.LoggingService.Info("新版本添加字段--" + e.Message);
                        }

                        new MasterRelation(host, item);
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
