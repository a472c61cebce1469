/*
 * Provides a dialog that adds the given device to the favorites. It builds a tree of favorite
 * groups only, starting at the current user's root, and selects the root. New groups are created
 * under the selected one. OK adds a link under the selected group and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace FavoriteManager
{
    /// <summary>
    /// 把设备加入收藏夹：填写快捷方式名称，选择（或新建）收藏组，确定后在该组下添加快捷方式。
    /// </summary>
    internal class FavoriteConfigForm : Form
    {
        private Device m_Device;
        private Label lblName = new Label();
        private TextBox txtName = new TextBox();
        private Label lblGroup = new Label();
        private TreeView treeView = new TreeView();
        private Button btnNewGroup = new Button();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public FavoriteConfigForm(Device device)
        {
            m_Device = device;
            InitializeComponent();
            txtName.Text = device.Name;
            // When no root is available (for example, nobody is logged in), the tree stays empty,
            // and OK then only shows the "select a group" message.
            FavoriteGroup root = FavoriteService.FavoriteGroup;
            if (root != null)
            {
                treeView.Nodes.Add(CreateNode(root));
                treeView.ExpandAll();
                treeView.SelectedNode = treeView.Nodes[0];
            }
        }

        private void InitializeComponent()
        {
            this.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.Favorite");
            this.ClientSize = new Size(340, 360);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            lblName.Text = "名称:";
            lblName.AutoSize = true;
            lblName.Location = new Point(8, 12);
            txtName.Location = new Point(60, 8);
            txtName.Width = 272;
            lblGroup.Text = "创建位置:";
            lblGroup.AutoSize = true;
            lblGroup.Location = new Point(8, 40);
            treeView.Location = new Point(8, 60);
            treeView.Size = new Size(324, 256);
            treeView.HideSelection = false;

            btnNewGroup.Text = "新建组";
            btnNewGroup.Location = new Point(8, 326);
            btnNewGroup.Click += new EventHandler(btnNewGroup_Click);
            btnOK.Text = "确定";
            btnOK.Location = new Point(176, 326);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(257, 326);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lblName, txtName, lblGroup, treeView, btnNewGroup, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// 只列出收藏组，不列快捷方式
        /// </summary>
        private TreeNode CreateNode(FavoriteGroup group)
        {
            TreeNode node = new TreeNode(group.Name);
            // Tag holds the group so that SelectedGroup can map a node back to its model object.
            node.Tag = group;
            foreach (FavoriteBaseItem item in group.Items)
            {
                if (item is FavoriteGroup)
                {
                    node.Nodes.Add(CreateNode(item as FavoriteGroup));
                }
            }
            return node;
        }

        private FavoriteGroup SelectedGroup
        {
            // Returns null when nothing is selected or the node's Tag is not a group.
            get { return treeView.SelectedNode == null ? null : treeView.SelectedNode.Tag as FavoriteGroup; }
        }

        void btnNewGroup_Click(object sender, EventArgs e)
        {
            FavoriteGroup parent = SelectedGroup;
            if (parent == null)
            {
                return;
            }
            string name = MessageService.ShowInputBox(
                ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.NewFavorite"),
                ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.Name"),
                "新收藏夹");
            if (!string.IsNullOrEmpty(name))
            {
                // The group is added to the model first, and its node is then built from the
                // returned object so that Tag refers to the stored group.
                FavoriteGroup group = parent.AddFavoriteGroup(name);
                TreeNode node = CreateNode(group);
                treeView.SelectedNode.Nodes.Add(node);
                treeView.SelectedNode = node;
            }
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            FavoriteGroup group = SelectedGroup;
            if (group == null)
            {
                MessageService.ShowMessage("请选择收藏组");
                return;
            }
            // The link is created before the name is read, so it already exists even when the name
            // is left as the default.
            FavoriteLinkItem link = group.AddLinkItem(m_Device);
            // 名称与设备名相同时不单独保存，快捷方式随设备改名
            string name = txtName.Text.Trim();
            if (name.Length > 0 && name != m_Device.Name)
            {
                link.Name = name;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
