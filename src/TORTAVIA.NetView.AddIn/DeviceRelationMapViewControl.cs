/*
 * Shows devices as a tree arranged by the relation chosen in the combo box. FillTree clears the
 * tree and, only while logged in, asks TreeViewHelper.FillDeviceTree to build it for the matching
 * relation type. The tree is refilled when the selection changes or on login, and cleared on
 * logout. Double-clicking a node whose Tag is a BaseItem opens it in DefaultItemEditor.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 设备关系图：按所选的关系类型（主从、调度、接入、存储）把设备排成上下级树；双击设备打开其编辑窗口。
    /// </summary>
    public class DeviceRelationMapViewControl : UserControl
    {
        private ComboBox cbRelation;
        private TreeView treeView;

        public DeviceRelationMapViewControl()
        {
            this.cbRelation = new ComboBox();
            this.treeView = new TreeView();
            this.cbRelation.Dock = DockStyle.Top;
            this.cbRelation.DropDownStyle = ComboBoxStyle.DropDownList;
            // The order of these items matters: the selected index picks the relation type in
            // FillTree's switch.
            this.cbRelation.Items.AddRange(new object[] {
                ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Master"),
                ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Dispatch"),
                ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Input"),
                ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DeviceRelation.Store") });
            this.treeView.Dock = DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeView_NodeMouseDoubleClick);
            // The Fill tree is added before the Top combo, so the combo takes its strip first and
            // the tree fills the rest.
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.cbRelation);
            this.cbRelation.SelectedIndexChanged += new EventHandler(cbRelation_SelectedIndexChanged);
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            // The handler is already attached, so this assignment raises SelectedIndexChanged and
            // does the first fill. If the user is not logged in yet, the tree stays empty until
            // Logined.
            this.cbRelation.SelectedIndex = 0;
        }

        private void FillTree()
        {
            this.treeView.BeginUpdate();
            try
            {
                this.treeView.Nodes.Clear();
                // Returning here still runs finally, so BeginUpdate is always paired with
                // EndUpdate.
                if (ModuleManager.Instance.Context.LoginState != LoginState.Logined)
                {
                    return;
                }
                switch (this.cbRelation.SelectedIndex)
                {
                    case 1:
                        TreeViewHelper.FillDeviceTree<DispachRelation>(this.treeView);
                        break;
                    case 2:
                        TreeViewHelper.FillDeviceTree<InputRelation>(this.treeView);
                        break;
                    case 3:
                        TreeViewHelper.FillDeviceTree<StoreRelation>(this.treeView);
                        break;
                    // Covers index 0 and also -1 (no selection), both of which show the master
                    // relation.
                    default:
                        TreeViewHelper.FillDeviceTree<MasterRelation>(this.treeView);
                        break;
                }
                this.treeView.ExpandAll();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
            finally
            {
                this.treeView.EndUpdate();
            }
        }

        private void cbRelation_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FillTree();
        }

        private void Instance_Logined(object sender, EventArgs e)
        {
            this.FillTree();
        }

        private void Instance_Logouted(object sender, EventArgs e)
        {
            this.treeView.Nodes.Clear();
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null && e.Node.Tag is BaseItem)
            {
                DefaultItemEditor.Show(e.Node.Tag as BaseItem);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the ModuleManager events so they no longer refer to this control after
            // it is disposed.
            ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            base.Dispose(disposing);
        }
    }
}
