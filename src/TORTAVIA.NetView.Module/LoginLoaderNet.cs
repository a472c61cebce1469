/*
 * Two login-time loaders link already-loaded modules to their related items. Each loader walks one
 * kind of module (store groups or VAU servers) and sends one QUERY_VIRTUAL_ACCESS request per
 * module through DataService.Proxy. It reads the platform_device_id values from the
 * QUERY_VIRTUAL_ACCESS_RES table and looks each id up among candidate items (store servers or
 * encoder devices). Matches are appended to the module's own collection. Both loaders depend on
 * the office items being present when Load runs, and a failure for one module is logged and shown
 * before the loop moves on.
 */
using System;
using ICSharpCode.Core;
using System.Data;

using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Common;

namespace TORTAVIA.NetView.Module
{
    class StoreGroupLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return "正在载入存储服务器组";
            }
        }

        public override void Load()
        {
            // Groups and servers from every office are pooled here, so a group can be linked to a
            // server that belongs to any office, not only its own.
            IDNameCollection<StoreGroup> storeGroupCollection = new IDNameCollection<StoreGroup>();
            IDNameCollection<StoreServer> storeServerCollection = new IDNameCollection<StoreServer>();

            foreach (Office item in ModuleManager.Instance.Offices)
            {
                var query1 = item.Items.GetItems<StoreGroup>();
                foreach (StoreGroup module in query1)
                {
                    storeGroupCollection.Add(module);
                }

                var query2 = item.Items.GetItems<StoreServer>();
                foreach (StoreServer module in query2)
                {
                    storeServerCollection.Add(module);
                }
            }

            // Each group costs one round trip, so the number of requests grows with the number of
            // store groups.
            foreach (StoreGroup module in storeGroupCollection)
            {
                // Both loaders send the same request code and node and key it by the module's ID;
                // only the lookup collection differs.
                ProtocolBuilder builder = new ProtocolBuilder(50261);
                ProtocolNode node1 = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node1.AddAttribute("virtual_access_id", module.ID);
                string xml = builder.GetXML();

                try
                {
                    DataSet dataSet = DataService.Proxy.ProcessToDataSet(xml);
                    if (dataSet != null)
                    {
                        DataTable table = dataSet.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (DataRow row in table.Rows)
                        {
                                // The column test sits inside the row loop, so a result without
                                // platform_device_id leaves the group with no servers added and
                                // raises no error.
                                if (table.Columns.IndexOf("platform_device_id") >= 0)
                                {
                                    string platform_device_id = row["platform_device_id"].ToString();
                                    // The lookup is by string id, and a null result is skipped, so
                                    // ids with no known server add nothing.
                                    StoreServer server = storeServerCollection[platform_device_id];
                                    if (server != null)
                                    {
                                        module.StoreServerCollection.Add(server);
                                    }
                                }
                        }
                    }
                }
                catch (Exception msg)
                {
                    // The catch is inside the foreach, so one failed query is logged and shown,
                    // and the remaining groups are still queried.
                    LoggingService.Error(msg);
                    MessageService.ShowError(msg);
                }
            }
        }
    }

    class VAUServerRelationLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return "正在载入VAU";
            }
        }

        public override void Load()
        {
            // The candidates come from ModuleItemHelper here, instead of being gathered office by
            // office as in the store group loader.
            IDNameCollection<VAUServer> vauServerCollection = ModuleItemHelper.GetItems<VAUServer>();
            IDNameCollection<EncoderDevice> encoderDeviceCollection = ModuleItemHelper.GetItems<EncoderDevice>();
            ProtocolNode node1;

            foreach (VAUServer module in vauServerCollection)
            {
                ProtocolBuilder builder = new ProtocolBuilder(50261);
                node1 = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node1.AddAttribute("virtual_access_id", module.ID);
                string xml = builder.GetXML();

                try
                {
                    DataSet dataSet = DataService.Proxy.ProcessToDataSet(xml);
                    if (dataSet != null)
                    {
                        DataTable table = dataSet.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (DataRow row in table.Rows)
                        {
                            // Unlike the store group loader, this reads the column without
                            // checking that it exists first.
                            string platform_device_id = row["platform_device_id"].ToString();
                            EncoderDevice device = encoderDeviceCollection[platform_device_id];
                            if (device != null)
                            {
                                module.EncoderDeviceCollection.Add(device);
                            }
                        }
                    }
                }
                catch (Exception msg)
                {
                    LoggingService.Error(msg);
                    // Only the exception's message is shown to the user, while the full exception
                    // goes to the log.
                    MessageService.ShowError(msg.Message);
                }
            }
        }
    }
}
