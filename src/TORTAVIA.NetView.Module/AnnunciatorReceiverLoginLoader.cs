/*
 * Loads the annunciator receivers for a route and files each one under its office. It sends one
 * device-tree query through the route's proxy, builds an AnnunciatorReceiver for each result row
 * with a route-qualified ID, and adds it to the office's items. The host loader later looks these
 * receivers up by route-qualified ID, so this load has to finish first.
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
    class AnnunciatorReceiverLoginLoader : AbstractLoginLoader
    {
        Route m_Route;

        public AnnunciatorReceiverLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {

            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder(50315);

                ProtocolNode treeQueryNode = builder.CreateNode("IE_DEVICETREE_QUERY");

                // An empty LoginID falls back to the context user's ID.
                if (m_Route.LoginID == "")
                {
                    treeQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    treeQueryNode.AddAttribute("user_id", m_Route.LoginID);
                }
                treeQueryNode.AddAttribute("device_kind", 70);
                AddDelayProtocalNode(treeQueryNode);

                System.Data.DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(builder.ToString());


                if (ds != null)
                {
                    System.Data.DataTable table = ds.Tables["IE_RECEIVER_DEVICE_RES"];

                    // Rows are processed in order. The first row that throws, through no office
                    // match or a non-integer x or y, ends the loop through the outer catch;
                    // receivers added before it are kept.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        AnnunciatorReceiver item = new AnnunciatorReceiver();

                        item.ID = RouteService.IDWithRoute(row["device_id"].ToString(), m_Route);
                        item.Name = row["device_name"].ToString();
                        item.PrivilegeFlag = row["privilege_flag"].ToString();
                        int x = System.Convert.ToInt32(row["x"].ToString().Trim());
                        int y = System.Convert.ToInt32(row["y"].ToString().Trim());
                        item.Location = new Point(x, y);

                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(), m_Route)];
                        item.ParentOffice = office;
                        // OwnerID takes receiver_id unchanged, without the route prefix applied to
                        // ID.
                        item.OwnerID = row["receiver_id"].ToString();
                        item.IncludedRoute = m_Route;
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
