/*
 * Loads the AI devices of one route during login and attaches each to its office and, where one is
 * found, to its encoder. Load sends an IE_DEVICETREE_QUERY for device kind AI to the route's
 * proxy. It turns each reply row into an AIDevice with route-qualified IDs and adds it to the
 * office found in ModuleManager.Instance.Offices. It then links the device to its access encoder
 * with a MasterRelation. Offices and encoders must already be loaded, because both are looked up
 * here, not created.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using System.Data;
using System.Drawing;

namespace TORTAVIA.NetView.Module
{
    class AIDeviceLoader : AbstractLoginLoader
    {
        /// <summary>
        /// Route whose RoutePath selects the proxy and which is passed to RouteService.IDWithRoute
        /// for every device, office and encoder ID in the reply.
        /// </summary>
        private Route m_Route;
        public AIDeviceLoader(Route route)
        {
            m_Route = route;
        }

        public override string Description
        {
            get { return "正在载入AI设备......"; }
        }

        public override void Load()
        {
            try
            {
                ProtocolBuilder protocol = new ProtocolBuilder(ProtocolType.IE_DEVICETREE_QUERY);
                ProtocolNode node = protocol.CreateNode("IE_DEVICETREE_QUERY");
                // An empty route LoginID means the query is made as the logged-in user; otherwise
                // the route's own login ID is sent.
                if (m_Route.LoginID == "")
                {
                    node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                }
                else
                {
                    node.AddAttribute("user_id", m_Route.LoginID);
                }

                node.AddAttribute("device_kind", (int)DeviceKind.AI);
                DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(protocol.ToString());
                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_AI_DEVICE_RES"];
                    foreach (DataRow dr in dt.Rows)
                    {
                        AIDevice device = new AIDevice();
                        device.Name = dr["device_name"].ToString();
                        device.ID = RouteService.IDWithRoute(dr["device_id"].ToString(), m_Route);
                        device.Port = Convert.ToInt32(dr["ai_port"].ToString());
                        device.IncludedRoute = m_Route;
                        // Category is filled only when the reply has a category_id column and the
                        // route is a CD CMS; otherwise it keeps the AIDevice default.
                        if (dt.Columns.Contains("category_id") && m_Route.CmsType== CmsType.CD)
                        {
                            device.Category = ModuleManager.Instance.AllCategories[dr["category_id"].ToString()];
                        }
                        device.PrivilegeFlag = dr["privilege_flag"].ToString();
                        int x = System.Convert.ToInt32(dr["x"].ToString().Trim());
                        int y = System.Convert.ToInt32(dr["y"].ToString().Trim());
                        device.Location = new Point(x, y);
                        Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(dr["office_id"].ToString(), m_Route)];
                        device.ParentOffice = office;
       
                        office.Items.Add(device);

                        // The encoder is searched first among the items of the device's own
                        // office, then across every EncoderDevice under the route's root office;
                        // with no match the device stays unlinked.
                        EncoderDevice encoderDevice = office.Items.SingleOf<EncoderDevice>(RouteService.IDWithRoute(dr["access_id"].ToString(), m_Route));
                        if (encoderDevice == null)
                        {
                            encoderDevice = ModuleItemHelper.GetItems<EncoderDevice>(m_Route.RootOffice)
                                .SingleOf<EncoderDevice>(RouteService.IDWithRoute(dr["access_id"].ToString(), m_Route));
                        }

                       if (encoderDevice != null)
                       {
                           new MasterRelation(encoderDevice, device);
                       }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing office or a non-numeric port or coordinate, ends
                // the load for all remaining rows; devices already added to their offices stay
                // there.
                LoggingService.Error("加载AI设备失败：\n");
                LoggingService.Error(e);
            }
        }
    }
}
