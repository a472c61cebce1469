/*
 * Links already loaded devices to the platform servers that serve them, using two relation queries
 * sent for the current user. The first result maps each encoder device to a dispatch server and a
 * connect server, creating a DispachRelation and an InputRelation. The second maps each camera to
 * up to three store servers and creates one StoreRelation per store found. Devices are gathered
 * once before either query, so relations only form between items already in the module.
 */
using System;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
using System.Data;
using TORTAVIA.NetView.Module.Collection;

namespace TORTAVIA.NetView.Module
{
    class DeviceRelationLoginLoader : AbstractLoginLoader
    {
        
        public override string Description
        {
            get
            {
                return "正在载入设备关系";
            }
        }

        public override void Load()
        {
            IDNameCollection<Device> items = ModuleItemHelper.GetItems<Device>();
            // With fewer than two devices no pair can be related, so both queries are skipped.
            if (items.Count < 2)
            {
                return;
            }

            IDNameCollection<CameraDevice> cameraDevices = ModuleManager.Instance.GetAllItems<CameraDevice>();
            IDNameCollection<PlatformDevice> platformDevices = ModuleManager.Instance.GetAllItems<PlatformDevice>();
            IDNameCollection<EncoderDevice> encoderDevices = ModuleManager.Instance.GetAllItems<EncoderDevice>();

            ProtocolBuilder builder = new ProtocolBuilder(50383);

            ProtocolNode treeQueryNode = builder.CreateNode("IE_DEVICERELATION_QUERY");
            treeQueryNode.AddAttribute("RelationKind", "2");
            treeQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);

            // Nothing here catches exceptions, so a failed request or a missing Relation table
            // propagates to whoever runs this loader.
            DataSet ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());

            if (ds != null)
            {
                DataTable table = ds.Tables["Relation"];
                Device device = null;
                Device dispatch = null;
                Device connect = null;
                foreach (DataRow row in table.Rows)
                {
                    // IDs are used as returned, with no route prefix. Each relation is created
                    // only when both lookups returned a device, so an unknown ID just drops that
                    // relation.
                    device = encoderDevices[row["subdevice_id"].ToString()];
                    dispatch = platformDevices[row["dispatch_server_id"].ToString()];
                    connect = platformDevices[row["connect_server_id"].ToString()];

                    if (dispatch != null && device != null)
                    {
                        new DispachRelation(dispatch, device);
                    }

                    if (connect != null && device != null)
                    {
                        new InputRelation(connect, device);
                    }

                }
            }


            // The second query sends the same message with only RelationKind changed; its rows
            // name a camera and up to three store servers.
            builder = new ProtocolBuilder(50383);

            treeQueryNode = builder.CreateNode("IE_DEVICERELATION_QUERY");
            treeQueryNode.AddAttribute("RelationKind", "6");
            treeQueryNode.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);

            ds = DataService.Proxy.ProcessToDataSet(builder.GetXML());


            if (ds != null)
            {
                DataTable table = ds.Tables["Relation"];
                Device camera = null;
                Device pstore = null;
                Device sstore = null;
                Device tstore = null;
                foreach (DataRow row in table.Rows)
                {
                    // Example: p_store and t_store match platform devices and s_store matches
                    // none, so the camera gets two StoreRelations.
                    camera = cameraDevices[row["subdevice_id"].ToString()];
                    pstore = platformDevices[row["p_store"].ToString()];
                    sstore = platformDevices[row["s_store"].ToString()];
                    tstore = platformDevices[row["t_store"].ToString()];
                    if (camera != null && pstore != null)
                    {
                        new StoreRelation(pstore, camera);
                    }
                    if (camera != null && sstore != null)
                    {
                        new StoreRelation(sstore, camera);
                    }
                    if (camera != null && tstore != null)
                    {
                        new StoreRelation(tstore, camera);
                    }
                }
            }
        }
    }
}
