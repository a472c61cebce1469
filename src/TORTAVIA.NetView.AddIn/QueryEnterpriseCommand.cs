/*
 * Context-menu command that asks the server which enterprises are linked to the device selected in
 * a TreeListView. It lists their names in an EnterpriseAdmins window owned by the main form.
 */
using System;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop;

using TORTAVIA.NetView.Agency;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using System.Windows.Forms;
using System.Data;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public class QueryEnterpriseCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TreeListView tlv = this.Owner as TreeListView;

            // Only the first selected row is used. A missing list, an empty selection or a
            // non-Device tag ends the command silently.
            if (tlv == null || tlv.SelectedItems.Count <= 0)
                return;

            Device device = tlv.SelectedItems[0].Tag as Device;
            if (device == null)
                return;

            // The request is a protocol XML document with one IE_DEVICE_ENTERPRISE_QUERY node
            // carrying the device ID.
            ProtocolBuilder protocol = new ProtocolBuilder(52081);
            ProtocolNode node = protocol.CreateNode("IE_DEVICE_ENTERPRISE_QUERY");
            node.AddAttribute("device_id", device.ID);

            try
            {
                DataSet ds = DataService.Proxy.ProcessToDataSet(protocol.GetXML());

                if (ds != null)
                {
                    // A null data set or a missing result table means no window is shown;
                    // otherwise each row adds one enterprise name.
                    DataTable dt = ds.Tables["IE_DEVICE_ENTERPRISE_QUERY_RES"];

                    if (dt != null)
                    {
                        EnterpriseAdmins enterprise = new EnterpriseAdmins();

                        foreach (DataRow dataRow in dt.Rows)
                        {
                            enterprise.AddTreeNode(dataRow["enterprise_name"].ToString());
                        }

                        enterprise.Show(WorkbenchSingleton.MainForm);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the request or in building the window is logged, and its message
                // is shown to the user.
                LoggingService.Error(ex);

                MessageService.ShowError(ex.Message);
            }
        }

    }
}
