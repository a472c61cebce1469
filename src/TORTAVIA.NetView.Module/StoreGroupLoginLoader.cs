/*
 * Fills each storage server group with its member store servers. All groups and store servers are
 * first collected from every loaded office. Then one virtual access query is sent per group, using
 * the group's ID. Each returned platform_device_id that matches a loaded store server is added to
 * that group's StoreServerCollection. A failure is logged and shown for that group only, and the
 * loop moves on to the next group.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 存储服务器组
    /// </summary>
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
            IDNameCollection<StoreGroup> storeGroups = new IDNameCollection<StoreGroup>();
            IDNameCollection<StoreServer> stores = new IDNameCollection<StoreServer>();
            // Groups and servers are gathered in one pass over the offices, so members are matched
            // across all offices, not only the group's own.
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (StoreGroup storeGroup in office.Items.GetItems<StoreGroup>())
                {
                    storeGroups.Add(storeGroup);
                }
                foreach (StoreServer store in office.Items.GetItems<StoreServer>())
                {
                    stores.Add(store);
                }
            }
            foreach (StoreGroup storeGroup in storeGroups)
            {
                // One request per group, so N groups cost N round trips.
                ProtocolBuilder builder = new ProtocolBuilder(50261);
                ProtocolNode node = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node.AddAttribute("virtual_access_id", storeGroup.ID);
                string XMLstr = builder.GetXML();
                try
                {
                    DataSet set = DataService.Proxy.ProcessToDataSet(XMLstr);
                    if (set != null)
                    {
                        DataTable res = set.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (DataRow row in res.Rows)
                        {
                            // The column is checked on each row; a reply without
                            // platform_device_id adds no members and raises no error.
                            if (res.Columns.IndexOf("platform_device_id") >= 0)
                            {
                                string deviceID = row["platform_device_id"].ToString();
                                StoreServer device = stores[deviceID];
                                // IDs for servers that are not loaded are skipped.
                                if (device != null)
                                {
                                    storeGroup.StoreServerCollection.Add(device);
                                }
                            }
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex);
                }
            }
        }
    }
}
