/*
 * Connects each virtual access server to the input servers behind it. For every loaded virtual
 * server, Load sends a separate query. It creates a VirtualRelation for each returned
 * platform_device_id that matches a loaded InputServer, and skips IDs with no match.
 */
using System;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Collection;


namespace TORTAVIA.NetView.Module
{
    class VirtualInputServerRelationLoginLoader : AbstractLoginLoader
    {
        
        public override string Description
        {
            get
            {
                return "正在载入虚拟接入关系";
            }
        }

        public override void Load()
        {
            IDNameCollection<VirtualF5InputServer> virtualServers = ModuleItemHelper.GetItems<VirtualF5InputServer>();
            IDNameCollection<InputServer> inputServers = ModuleItemHelper.GetItems<InputServer>();

            ProtocolBuilder builder = null;
            ProtocolNode node = null;
            string xml = string.Empty;

            foreach (var item in virtualServers)
            {
                builder = new ProtocolBuilder(50261);

                node = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node.AddAttribute("virtual_access_id", item.ID);

                xml = builder.GetXML();
                // Each server's query has its own try, so a failure is logged, shown in an error
                // dialog, and the loop moves on. With several failing servers, the user sees one
                // dialog per server.
                try
                {
                    System.Data.DataSet ds = DataService.Proxy.ProcessToDataSet(xml);

                    if (ds != null)
                    {
                        System.Data.DataTable table = ds.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (System.Data.DataRow row in table.Rows)
                        {
                            string id = row["platform_device_id"].ToString();
                            InputServer svr = inputServers[id];

                            if (svr != null)
                            {
                                new VirtualRelation(item, svr);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }
            }
        }
    }


    
}
