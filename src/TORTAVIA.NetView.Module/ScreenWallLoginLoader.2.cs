/*
 * Loads the TV walls visible to the logged-in user through the default proxy and adds each one,
 * with its name, privilege flag and position, to its office. IDs are used raw, without a route.
 * The timeout is 10 while loading and is put back to 60 in finally. Any error is logged at debug
 * level and ends the load, and the walls added before it are kept.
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
    /// 电视墙加载
    /// </summary>
    class ScreenWallLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            // This is set before the try, so the finally reset always runs after it.
            DataService.Proxy.TimeOut = 10;
            try
            {
                ProtocolBuilder pb = new ProtocolBuilder(50315);
                ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
                req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                req.AddAttribute("device_kind", (int)DeviceKind.TVWALL);

                //电视墙
                DataSet ds = DataService.Proxy.ProcessToDataSet(pb.ToString());
                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_SCREENWALL_DEVICE_RES"];

                    foreach (DataRow row in dt.Rows)
                    {
                        ScreenWall device = new ScreenWall();

                        device.ID = row["device_id"].ToString();
                        device.Name = row["device_name"].ToString();
                        device.PrivilegeFlag = row["privilege_flag"].ToString();

                        // A blank or non-numeric x or y throws, and the catch then stops all
                        // further rows.
                        int x = Convert.ToInt32(row["x"].ToString().Trim());
                        int y = Convert.ToInt32(row["y"].ToString().Trim());
                        device.Location = new Point(x, y);

                        // If the office lookup gives null, the call to Items.Add below throws and
                        // the load ends at this row.
                        Office office = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                        device.ParentOffice = office;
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
