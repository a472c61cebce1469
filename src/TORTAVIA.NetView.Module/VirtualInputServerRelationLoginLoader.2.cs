/*
 * Links each virtual F5 input server to the real input servers returned for it. Both kinds of
 * server are first collected from every loaded office. Then one virtual access query is sent per
 * virtual server, and a VirtualRelation is created for each returned platform_device_id that
 * matches a loaded InputServer. Errors are caught per virtual server: they are logged and their
 * message is shown, and the loop continues.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    class VirtualInputServerRelationLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return ("正在载入虚拟接入关系");
            }
        }

        public override void Load()
        {
            // Virtual and real input servers are gathered across all offices, so links can cross
            // office boundaries.
            IDNameCollection<VirtualF5InputServer> virtuals = new IDNameCollection<VirtualF5InputServer>();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (VirtualF5InputServer d in office.Items.GetItems<VirtualF5InputServer>())
                {
                    virtuals.Add(d);
                }
            }
            IDNameCollection<InputServer> input = new IDNameCollection<InputServer>();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (InputServer d in office.Items.GetItems<InputServer>())
                {
                    input.Add(d);
                }
            }
            foreach(VirtualF5InputServer virtula in virtuals)
            {
                // One request per virtual server, using its ID as virtual_access_id.
                ProtocolBuilder builder = new ProtocolBuilder(50261);
                ProtocolNode node = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node.AddAttribute("virtual_access_id", virtula.ID);
                string XMLstr = builder.GetXML();                
                try
                {
                    DataSet set = DataService.Proxy.ProcessToDataSet(XMLstr);
                    if (set != null)
                    {
                        DataTable res = set.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (DataRow row in res.Rows)
                        {
                            // No column check here: a reply missing platform_device_id throws, and
                            // the catch below handles it for this server only.
                            string serverID = row["platform_device_id"].ToString();
                            InputServer server = input[serverID];
                            if (server != null)
                            {
                                // The relation is only constructed; the reference is not kept
                                // here. An ID returned twice would construct two relations.
                                new VirtualRelation (virtula,server);                                                             
                            }                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing virtual server is logged and its message shown, and later
                    // servers are still processed.
                    LoggingService.Error(ex);
                    MessageService.ShowError(ex.Message);
                }

            }          
          
        }
    }
}
