/*
 * Builds the relations between already loaded devices from two relation queries. The first query,
 * RelationKind 2, links each sub-device to its dispatch server and its connect server. The second,
 * RelationKind 6, links each camera to its primary, slave and transit store platforms. Each
 * relation needs both ends to be found among the loaded devices; an ID that is not found just
 * skips that link. This method has no try block, so a proxy or data error propagates out of Load.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.ToolBox.Menus;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    class DeviceRelationLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return ("正在载入设备关系");
            }
        }

        public override void Load()
        {
            // Devices from every office are merged into one lookup for the first query.
            IDNameCollection<Device> devices = new IDNameCollection<Device>();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (Device d in office.Items.GetItems<Device>())
                {
                    devices.Add(d);
                }
            }
            // With fewer than two devices the method returns at once, which also skips the store
            // relation query below.
            if (devices.Count < 2)
            {
                return;
            }
            ProtocolBuilder builder = new ProtocolBuilder(50383);
            ProtocolNode node = builder.CreateNode("IE_DEVICERELATION_QUERY");
            node.AddAttribute("RelationKind", "2");
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            DataSet set = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            if (set != null)
            {
                DataTable table = set.Tables["Relation"];
                Device subDevice = null;
                Device serverDevice = null;
                Device connectDevice = null;
                foreach (DataRow dr in table.Rows)
                {
                    // The indexer gives null for an unknown ID, and the null checks below depend
                    // on that.
                    subDevice = devices[dr["subdevice_id"].ToString()];
                    serverDevice = devices[dr["dispatch_server_id"].ToString()];
                    connectDevice = devices[dr["connect_server_id"].ToString()];
                    // The dispatch and input links are independent: a row with a known sub-device
                    // and only a connect server still gets its InputRelation.
                    if (serverDevice != null && subDevice != null)
                        new DispachRelation(serverDevice, subDevice);
                    if (connectDevice != null && subDevice != null)
                        new InputRelation(connectDevice, subDevice);
                }
            }
            // A fresh builder is used for the second query, so no node from the first request is
            // carried over.
            builder = new ProtocolBuilder(50383);
            node = builder.CreateNode("IE_DEVICERELATION_QUERY");
            node.AddAttribute("RelationKind", "6");
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            set = DataService.Proxy.ProcessToDataSet(builder.GetXML());
            // Cameras and platforms come from ModuleManager across all items, not from the
            // office-built device lookup above.
            IDNameCollection<CameraDevice> cameras = ModuleManager.Instance.GetAllItems<CameraDevice>();
            IDNameCollection<PlatformDevice> platforms = ModuleManager.Instance.GetAllItems<PlatformDevice>();
            if (set != null)
            {
                DataTable table = set.Tables["Relation"];
                CameraDevice camera = null;
                PlatformDevice primaryStore = null;
                PlatformDevice slaveStore = null;
                PlatformDevice transitStore = null;
                foreach (DataRow dr in table.Rows)
                {
                    camera = cameras[dr["subdevice_id"].ToString()];
                    primaryStore = platforms[dr["p_store"].ToString()];
                    slaveStore = platforms[dr["s_store"].ToString()];
                    transitStore = platforms[dr["t_store"].ToString()];
                    // Each known store makes its own StoreRelation. If p_store and s_store name
                    // the same platform, that platform is linked to the camera twice.
                    if (camera != null && primaryStore != null)
                        new StoreRelation(primaryStore, camera);
                    if (camera != null && slaveStore != null)
                        new StoreRelation(slaveStore, camera);
                    if (camera != null && transitStore != null)
                        new StoreRelation(transitStore, camera);
                }
            }
        }
    }
}
