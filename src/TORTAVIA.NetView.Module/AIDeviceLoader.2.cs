/*
 * Loads the AI devices of one route and places each under its office. It sends one device tree
 * query with device_kind 8 through the route's proxy and builds an AIDevice from each row of
 * IE_AI_DEVICE_RES. Each device is added to the office named by office_id. It is then linked to
 * the first device, in any loaded office, whose ID matches access_id. Offices and their other
 * devices must already be loaded, because both lookups read ModuleManager.Instance.Offices. A
 * single try block wraps the whole loop, so the first failing row stops all later rows and the
 * error is only logged.
 */
using System;
using System.Data;
using System.Drawing;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Properties;


namespace TORTAVIA.NetView.Module
{
    class AIDeviceLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Supplies the login ID, the proxy path, the CMS type and the route used to qualify every
        /// ID read from the reply.
        /// </summary>
        private Route m_Route;
        public AIDeviceLoader(Route route)
        {
            this.m_Route = route;
        }

        public override string Description
        {
            get
            {
                return "正在载入AI设备......";
            }
        }
        public override void Load()
        {
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder(50315);
                ProtocolNode node = builder.CreateNode("IE_DEVICETREE_QUERY");
                // An empty route login falls back to the signed-in user's ID.
                if (m_Route.LoginID == "")
                {
                    node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    node.AddAttribute("user_id", this.m_Route.LoginID);
                }
                node.AddAttribute("device_kind", 8);
                // A null DataSet skips loading entirely and logs nothing.
                DataSet set = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(builder.ToString());
                if (set != null)
                {
                    DataTable table = set.Tables["IE_AI_DEVICE_RES"];
                    foreach (DataRow dr in table.Rows)
                    {
                        AIDevice device = new AIDevice();
                        device.Name = dr["device_name"].ToString();
                        // Raw IDs pass through RouteService.IDWithRoute, the same call used for
                        // office_id and access_id, so lookups compare IDs in the same form.
                        device.ID = RouteService.IDWithRoute(dr["device_id"].ToString(), m_Route);
                        device.Port = Convert.ToInt32(dr["ai_port"].ToString());
                        // Category is set only when the reply has a category_id column and the
                        // route's CMS type is CD; otherwise it keeps its default.
                        if (table.Columns.Contains("category_id") && m_Route.CmsType == CmsType.CD)
                            device.Category = ModuleManager.Instance.AllCategories[dr["category_id"].ToString()];
                        device.PrivilegeFlag = dr["privilege_flag"].ToString();
                        // Values are trimmed before parsing, so a cell of " 120 " becomes 120.
                        int x = Convert.ToInt32(dr["x"].ToString().Trim());
                        int y = Convert.ToInt32(dr["y"].ToString().Trim());
                        device.Location = new Point(x, y);
                        // The office result is used without a null check, so an unknown office_id
                        // throws and ends the load.
                        Office office = ModuleManager.Instance.Offices[(RouteService.IDWithRoute(dr["office_id"].ToString(), m_Route))];
                        device.ParentOffice = office;
                        office.Items.Add(device);
                        string accessid = RouteService.IDWithRoute(dr["access_id"].ToString(), m_Route);
                        // Every office is scanned, and the break keeps only the first Device found
                        // with that access ID; if none is found, no MasterRelation is made.
                        foreach (Office office2 in ModuleManager.Instance.Offices)
                        {
                            Device master = office2.Items[accessid] as Device;
                            if (master != null)
                            {
                                // The relation object is not stored here; only its construction
                                // with master and device happens.
                                new MasterRelation(master, device);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("加载AI设备失败：\n");
                LoggingService.Error(ex);
            }
        }
    }
}
