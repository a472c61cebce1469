/*
 * Loads the encoder devices of this route and adds each one to its office, with its type, state,
 * IP address and coordinates. Other loaders look these encoders up by their route-combined ID, so
 * this loader has to run before the camera and switch-input loaders can link to them. Each row has
 * its own try, so a bad row is logged by its ID and name and then skipped; a failure in the query
 * itself reaches the caller.
 */
using System;
using System.Data;
using System.Drawing;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 编码设备加载
    /// </summary>
    class EncoderDeviceLoginLoader : AbstractLoginLoader
    {
        private Route m_Route;
        public EncoderDeviceLoginLoader(Route route)
        {
            m_Route = route;
        }
      
        public override void Load()
        {
            ProtocolBuilder pb = new ProtocolBuilder(50315);
            ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
            // When the route's LoginID is empty, the logged-in user's ID is sent instead.
            if (m_Route.LoginID == "")
            {
                req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            }
            else
            {
                req.AddAttribute("user_id",m_Route.LoginID);
            }
            req.AddAttribute("device_kind", (int)DeviceKind.EncoderDevice);

            //查找对应的用户路由
            DataSet ds = DataService.GetProxy(m_Route.RoutePath).ProcessToDataSet(pb.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_ENCODER_DEVICE_RES"];
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        EncoderDevice device = new EncoderDevice();

                        // Rows whose device_id is blank after trimming produce no device and are
                        // silently passed over.
                        if (row["device_id"].ToString().Trim() != "")
                        {
                            //设备ID,名称,权限
                            device.ID = RouteService.IDWithRoute(row["device_id"].ToString(),m_Route);
                            device.Name = row["device_name"].ToString();
                            device.PrivilegeFlag = row["privilege_flag"].ToString();
                            // encoder_state is kept as raw text in m_DBState, with no conversion.
                            device.m_DBState = row["encoder_state"].ToString();

                            //类型
                            string iType = row["device_type"].ToString().Trim();
                            // The trimmed device_type text is the key into EncoderDeviceTypes.
                            // Whether an unknown type throws here or gives a default depends on
                            // that collection; if it throws, the row is dropped by the catch.
                            device.DeviceType = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes[iType];

                            //坐标
                            int x = Convert.ToInt32(row["x"].ToString().Trim());
                            int y = Convert.ToInt32(row["y"].ToString().Trim());
                            device.Location = new Point(x,y);

                            //IP地址
                            device.IP = row["ip_address"].ToString().Trim();

                            //归属地
                            Office office = ModuleManager.Instance.Offices[RouteService.IDWithRoute(row["office_id"].ToString(),m_Route)];
                            // IncludedRoute is set only here, so an encoder whose office is not
                            // found is neither added to any office nor given a route.
                            if (office != null)
                            {
                                device.ParentOffice = office;
                                device.IncludedRoute = m_Route;
                                office.Items.Add(device);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The log joins the raw device_id and device_name with no separator, and
                        // the exception details are not written.
                        LoggingService.Debug(row["device_id"].ToString()+row["device_name"].ToString());
                    }
                 }
             }
        }
    }
}
