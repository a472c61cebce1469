/*
 * Loads decoder devices for the logged-in user through the default proxy and adds each one, with
 * its name, privilege flag and coordinates, to its office. IDs are taken raw from the row without
 * any route. There is no try here, so a failed parse or lookup reaches the caller, and the rows
 * before it stay loaded.
 */
using System;
using System.Data;
using System.Drawing;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 解码设备加载
    /// </summary>
    class DecoderDeviceLoginLoader:AbstractLoginLoader
    {
        public override void Load()
        {
            // The same device tree query number is used as for other kinds; only device_kind
            // selects decoders.
            ProtocolBuilder pb = new ProtocolBuilder(50315);
            ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
            req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            req.AddAttribute("device_kind",(int)DeviceKind.DecoderDevice);

            DataSet ds = DataService.Proxy.ProcessToDataSet(pb.ToString());
            if (ds != null)
            {
                DataTable dt = ds.Tables["IE_DECODER_DEVICE_RES"];

                foreach (DataRow row in dt.Rows)
                {
                    DecoderDevice device = new DecoderDevice();

                    device.ID = row["device_id"].ToString();
                    device.Name = row["device_name"].ToString();
                    device.PrivilegeFlag = row["privilege_flag"].ToString();

                    // Coordinates are trimmed before parsing. Invalid text throws out of Load.
                    int x = Convert.ToInt32(row["x"].ToString().Trim());
                    int y = Convert.ToInt32(row["y"].ToString().Trim());
                    device.Location = new Point(x,y);

                    // The office is looked up by the raw office_id. If the lookup gives null, the
                    // call to Items.Add below throws.
                    Office office = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                    device.ParentOffice = office;
                    office.Items.Add(device);
                }
            }
        }
    }
}
