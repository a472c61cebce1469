/*
 * Loads data collection devices for the logged-in user through the default proxy rather than a
 * route proxy, so IDs are used exactly as they come in the row. Each device is added to its office
 * and given the encoder named in encoder_id, which is found by scanning every office. Any
 * exception is caught and discarded without logging, which ends the load at the failing row.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 数据采集设备加载
    /// </summary>
    class DataCollectorDeviceLoginLoader:AbstractLoginLoader
    {
        public override void Load()
        {
            try
            {
                ProtocolBuilder pb = new ProtocolBuilder(50315);
                ProtocolNode req = pb.CreateNode("IE_DEVICETREE_QUERY");
                // The request always uses the current user's ID; no route login is involved.
                req.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                req.AddAttribute("device_kind",(int)DeviceKind.SCY);
                DataSet ds = DataService.Proxy.ProcessToDataSet(pb.ToString());

                if (ds != null)
                {
                    DataTable dt = ds.Tables["IE_SCY_DEVICE_RES"];

                    foreach (DataRow row in dt.Rows)
                    {
                        DataCollectorDevice device = new DataCollectorDevice();

                        device.ID = row["device_id"].ToString();
                        device.Name = row["device_name"].ToString();
                        // The channel is parsed as a 16-bit integer, so a value outside the short
                        // range, such as 40000, throws and stops the load.
                        device.Channel = Convert.ToInt16(row["channel"].ToString());
                        device.IP = row["ip"].ToString();
                        device.PassWord = row["password"].ToString();
                        device.CollectorID = row["collection_id"].ToString();

                        // If this lookup gives null, the call to Items.Add below throws, and the
                        // silent catch ends the load.
                        Office office = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                        device.ParentOffice = office;
                        office.Items.Add(device);

                        //关联编码设备
                        string strEncoderDevice = row["encoder_id"].ToString();

                        // The search stops at the first office with a Device under encoder_id.
                        // Because the device is cast with as, a match that is not an EncoderDevice
                        // leaves EncoderDevice null and still ends the search.
                        foreach (Office officeTemp in ModuleManager.Instance.Offices)
                        {
                            Device deviceTemp = officeTemp.Items[strEncoderDevice] as Device;
                            if (deviceTemp != null)
                            {
                                device.EncoderDevice = deviceTemp as EncoderDevice;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
            }
        }
    }
}
