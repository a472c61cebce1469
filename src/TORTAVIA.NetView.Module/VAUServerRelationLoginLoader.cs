/*
 * Fills each VAU server's EncoderDeviceCollection with the encoder devices returned for it. VAU
 * servers and encoder devices are first collected from every loaded office. Then one virtual
 * access query is sent per VAU, using its ID, and each returned platform_device_id that matches a
 * loaded encoder is added. Errors are caught per VAU: they are logged and their message is shown,
 * and the loop moves on to the next VAU.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    class VAUServerRelationLoginLoader : AbstractLoginLoader
    {
        public override string Description
        {
            get
            {
                return ("正在载入VAU");
            }
        }

        public override void Load()
        {
            // Both lookups cover all offices, so a VAU can gain encoders from any office.
            IDNameCollection<VAUServer> vaus = new IDNameCollection<VAUServer>();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (VAUServer d in office.Items.GetItems<VAUServer>())
                {
                    vaus.Add(d);
                }
            }
            IDNameCollection<EncoderDevice> devices = new IDNameCollection<EncoderDevice>();
            foreach (Office office in ModuleManager.Instance.Offices)
            {
                foreach (EncoderDevice d in office.Items.GetItems<EncoderDevice>())
                {
                    devices.Add(d);
                }
            }
            foreach (VAUServer vau in vaus)
            {
                // One request per VAU server.
                ProtocolBuilder builder = new ProtocolBuilder(50261);
                ProtocolNode node = builder.CreateNode("QUERY_VIRTUAL_ACCESS");
                node.AddAttribute("virtual_access_id", vau.ID);
                string XMLstr = builder.GetXML();                
                try
                {
                    DataSet set = DataService.Proxy.ProcessToDataSet(XMLstr);
                    if (set != null)
                    {
                        DataTable res = set.Tables["QUERY_VIRTUAL_ACCESS_RES"];
                        foreach (DataRow row in res.Rows)
                        {
                            // Unlike the store group loader, this does not check for the column
                            // first; a reply without it throws, which the per-VAU catch handles.
                            string deviceID = row["platform_device_id"].ToString();
                            EncoderDevice device = devices[deviceID];
                            // Encoder IDs that are not loaded are skipped.
                            if (device != null)
                            {
                                vau.EncoderDeviceCollection.Add(device);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    // Only the exception message is shown, while the full exception is logged.
                    MessageService.ShowError(ex.Message);
                }
            }
        }
    }
}
