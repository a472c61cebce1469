/*
 * Adds device shortcuts to a favorite group. The constructor builds a checkable tree recursively
 * from the root office, with offices as branches and devices as leaves. OK lets TreeViewHelper
 * fill a list from the checked nodes, adds a link for each device whose ID the group does not
 * already hold, and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace FavoriteManager
{
    /// <summary>
    /// 向收藏组添加设备快捷方式：在局站设备树中勾选设备，确定后逐个加入收藏组。
    /// 组内已有同一设备的快捷方式时不重复添加。
    /// </summary>
    internal class AddFavoriteLinkItemForm : Form
    {
        private FavoriteGroup m_Group;
        private TreeView treeView = new TreeView();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public AddFavoriteLinkItemForm(FavoriteGroup group)
        {
            // The group is stored before InitializeComponent because the title reads its name.
            m_Group = group;
            InitializeComponent();
            // A null root office leaves the tree empty, so no node is expanded.
            FillOffice(treeView.Nodes, ModuleManager.Instance.RootOffice);
            if (treeView.Nodes.Count > 0)
            {
                treeView.Nodes[0].Expand();
            }
        }

        private void InitializeComponent()
        {
            this.Text = "添加收藏 - " + m_Group.Name;
            this.ClientSize = new Size(360, 420);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            treeView.CheckBoxes = true;
            treeView.Location = new Point(8, 8);
            treeView.Size = new Size(344, 366);
            treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            btnOK.Text = "确定";
            btnOK.Location = new Point(196, 384);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(277, 384);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(treeView);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// 局站为目录节点，局站下的设备为叶节点
        /// </summary>
        private void FillOffice(TreeNodeCollection nodes, Office office)
        {
            if (office == null)
            {
                return;
            }
            TreeNode officeNode = nodes.Add(office.Name);
            officeNode.Tag = office;
            foreach (SubItem item in office.Items)
            {
                // Items that are neither offices nor devices are not shown.
                if (item is Office)
                {
                    // Only an office that lists itself among its own items is skipped, which
                    // prevents recursing into itself.
                    if (item != office)
                    {
                        FillOffice(officeNode.Nodes, item as Office);
                    }
                }
                else if (item is Device)
                {
                    TreeNode deviceNode = officeNode.Nodes.Add(item.Name);
                    deviceNode.Tag = item;
                }
            }
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<Device> devices = new System.Collections.Generic.List<Device>();
            // The list is filled by TreeViewHelper from the tree's checked nodes.
            TreeViewHelper.GetCheckedNodeList<Device, Device>(treeView, devices);
            foreach (Device device in devices)
            {
                bool exists = false;
                foreach (FavoriteBaseItem item in m_Group.Items)
                {
                    FavoriteLinkItem link = item as FavoriteLinkItem;
                    // Links are compared by device ID rather than by object, and a link with no
                    // device is ignored.
                    if (link != null && link.Device != null && link.Device.ID == device.ID)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    m_Group.AddLinkItem(device);
                }
            }
            this.DialogResult = DialogResult.OK;
            // DialogResult is set before Close so that the caller sees OK.
            this.Close();
        }
    }
}
