/*
 * Loads the data-collector devices for the logged-in user from the default proxy and adds each one
 * to its office. The collector's encoder is recorded through the EncoderDevice property. Unlike
 * the route-based loaders, it takes no Route, always sends the current user's ID, and uses device,
 * office and encoder IDs exactly as returned, without route qualification. The whole load runs
 * inside one try whose catch is empty, so any failure stops the remaining rows with no log entry.
 */
using System;
using System.Data;

using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;


namespace TORTAVIA.NetView.Module
{
    // 数据采集设备登录载入器

    internal class DataCollectorDeviceLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            try
            {

                //50315指的是IE_DEVICETREE_QUERY协议
                ProtocolBase proto = new ProtocolBuilder(50315);
                //获取中心下所有符合用户访问区域授权的设备：数采设备
                ProtocolNode node = proto.CreateNode("IE_DEVICETREE_QUERY");
                node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                //获取设备类型为数采设备
                node.AddAttribute("device_kind", (int) DeviceKind.Collector);
                this.AddDelayProtocalNode(node);
                DataSet ds = DataService.Proxy.ProcessToDataSet(proto.ToString());
                //如果协议返回不为空
                if (ds != null)
                {
                    //获取合适用户授权区域的所有数采设备返回表
                    DataTable resTable = ds.Tables["IE_SCY_DEVICE_RES"];
                    DataCollectorDevice scyDevice;
                    Office office;
                    String encoderID;
                    EncoderDevice ecDevice;
                    foreach (DataRow row in resTable.Rows)
                    {
                        scyDevice = new DataCollectorDevice();
                        scyDevice.ID = row["device_id"].ToString();
                        //检查不可见设备，如果设备不可见就跳过
                        if (CheckVisiable<DataCollectorDevice>(scyDevice.ID))
                        {
                            continue;
                        }
                        scyDevice.Name = row["device_name"].ToString();
                        // Convert.ToInt16 accepts -32768 to 32767. A channel such as 40000 throws
                        // OverflowException, which the outer catch turns into the end of the load.
                        scyDevice.Channel = Convert.ToInt16(row["channel"].ToString());
                        scyDevice.IP = row["ip"].ToString();
                        scyDevice.PassWord = row["password"].ToString();
                        scyDevice.CollectorID = row["collection_id"].ToString();
                        office = ModuleManager.Instance.Offices[row["office_id"].ToString()];
                        scyDevice.ParentOffice = office;
                        // office is used without a null test, so a row whose office_id is not in
                        // Offices throws here and ends the load in the same way.
                        office.Items.Add(scyDevice);
                        encoderID = row["encoder_id"].ToString();
                        // Only the collector's own office is searched for its encoder; there is no
                        // RootOffice fallback as in the camera and DI loaders.
                        ecDevice = office.Items.SingleOf<EncoderDevice>(encoderID);
                        //如果在父局找到数采的编码器
                        if (ecDevice != null)
                        {
                            scyDevice.EncoderDevice = ecDevice;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
