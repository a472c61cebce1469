/*
 * Supplies log-category choices for the log search UI in two forms: a Text/Value DataTable of
 * fixed localized entries, and a TreeView filled partly from a server query. InitTree asks the
 * server for the parameter kinds of the current user and lists the top-level ones under a
 * normal-operation root. When the query throws, it falls back to a built-in list. Both forms use
 * the same numeric category codes, and a cluster-switching root with code 9999 is always added as
 * the second root.
 */
namespace SearchAddIns.LogSearch
{
    using ICSharpCode.Core;
    using System;
    using System.Data;
    using System.Windows.Forms;
    using TORTAVIA.NetView.Module;
    using TORTAVIA.NetView.Proxy;

    public class EnumTypeDatasource
    {
        /// <summary>
        /// Returns eight rows in display order, each value a numeric code held as a string: "0" for
        /// all types, then 1, 3, 4, 6, 7, 8 and 9999. Codes 2 and 5 are not offered.
        /// </summary>
        public static DataTable AccessType()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Text", typeof(string));
            table.Columns.Add("Value", typeof(string));
            DataRow row = table.NewRow();
            row["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.AllType");
            row["Value"] = "0";
            table.Rows.Add(row);
            DataRow row11 = table.NewRow();
            row11["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout");
            row11["Value"] = "1";
            table.Rows.Add(row11);
            DataRow row12 = table.NewRow();
            row12["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement");
            row12["Value"] = "3";
            table.Rows.Add(row12);
            DataRow row17 = table.NewRow();
            row17["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement");
            row17["Value"] = "4";
            table.Rows.Add(row17);
            DataRow row13 = table.NewRow();
            row13["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement");
            row13["Value"] = "6";
            table.Rows.Add(row13);
            DataRow row14 = table.NewRow();
            row14["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.AlarmManagement");
            row14["Value"] = "7";
            table.Rows.Add(row14);
            DataRow row15 = table.NewRow();
            row15["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.Pan&TiltManagement");
            row15["Value"] = "8";
            table.Rows.Add(row15);
            DataRow row16 = table.NewRow();
            row16["Text"] = ResourceService.GetString("SearchAddIns.LogSearch.ClusterManagement");
            row16["Value"] = "9999";
            table.Rows.Add(row16);
            return table;
        }

        public static void InitTree(TreeView tv)
        {
            // Clearing first means repeated calls rebuild the tree rather than append to it.
            tv.Nodes.Clear();
            TreeNode node = tv.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.NormalOperation"));
            // The root's Tag is the int 0. Children loaded from the server get string tags, while
            // fallback children get int tags, so any code reading Tag must handle both types.
            node.Tag = 0;
            try
            {
                ProtocolBuilder builder = new ProtocolBuilder("110061");
                ProtocolNode node1 = builder.CreateNode("IE_KIND_PARAMETER_QUERY ");
                node1.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
                node1.AddAttribute("parameter_type", "1");
                DataSet set = DataService.Proxy.ProcessToDataSet(builder.GetXML());
                if ((set != null) && (set != null))
                {
                    DataTable table = set.Tables["IE_KIND_PARAMETER_QUERY_RES"];
                    // Only rows with up_parameter 0 become children, so the loaded tree is one
                    // level deep under the root. If the result table is missing, Select throws,
                    // and control goes to the fallback list.
                    DataRow[] rowArray = table.Select("up_parameter=0");
                    // A null result or no matching rows leaves the root with no children, and no
                    // fallback is used in that case.
                    if (((table != null) && (table.Rows.Count > 0)) && (rowArray.Length > 0))
                    {
                        foreach (DataRow row in rowArray)
                        {
                            TreeNode node2 = node.Nodes.Add(row["param_name"].ToString());
                            node2.Tag = row["param_id"].ToString();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The fallback runs on any exception. It adds a DeviceDelete entry tagged -1 that
                // AccessType does not offer.
                LoggingService.Error(exception.Message);
                TreeNode node2 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.ClientLoginOrLogout"));
                node2.Tag = 1;
                TreeNode node3 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.DeviceManagement"));
                node3.Tag = 3;
                TreeNode node4 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.ClientManagement"));
                node4.Tag = 4;
                TreeNode node5 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.VideoFileManagement"));
                node5.Tag = 6;
                TreeNode node6 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.AlarmManagement"));
                node6.Tag = 7;
                TreeNode node7 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.Pan&TiltManagement"));
                node7.Tag = 8;
                TreeNode node8 = node.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.DeviceDelete"));
                node8.Tag = -1;
            }
            // Added after the try/catch, so this root appears whether the query succeeded or
            // failed. It shares code 9999 with the last row of AccessType, under a different
            // label.
            TreeNode node9 = tv.Nodes.Add(ResourceService.GetString("SearchAddIns.LogSearch.ClusterSwitching"));
            node9.Tag = 9999;
            // Only the normal-operation root is expanded. The cluster-switching root has no
            // children.
            node.Expand();
        }
    }
}
