/*
 * Provides a user control that shows the current user's favorites as a tree, with links under
 * groups and a context menu. It keeps the tree in step with the model by handling the favorite
 * service's created, deleted and updated events. It rebuilds after login and clears after logout.
 * These are static events, so the control unhooks them in Dispose. Label edits write the new name
 * back to the item.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;

namespace FavoriteManager
{
    /// <summary>
    /// 收藏夹树：根节点为当前用户的收藏夹，组下挂子组和设备快捷方式。
    /// 树随 FavoriteService 的创建、删除、更新事件同步，登录后重建，注销后清空。
    /// </summary>
    internal class FavoriteExplorerControl : UserControl
    {
        /// <summary>
        /// 收藏夹树的右键菜单
        /// </summary>
        private const string ContextMenuPath = "/Zxvnms/Workbench/FavoriteManager/ContextMenu";

        private TreeView treeView = new TreeView();
        private ImageList imageList = new ImageList();

        public FavoriteExplorerControl()
        {
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.LabelEdit = true;
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.Images.Add("Group", ResourceService.GetBitmap("Icons.16x16.OpenFolderBitmap"));
            treeView.ImageList = imageList;
            // The menu is created with the tree as its owner, so its commands can reach the
            // selected node through it.
            treeView.ContextMenuStrip = MenuService.CreateContextMenu(treeView, ContextMenuPath);
            treeView.MouseDown += new MouseEventHandler(treeView_MouseDown);
            treeView.BeforeLabelEdit += new NodeLabelEditEventHandler(treeView_BeforeLabelEdit);
            treeView.AfterLabelEdit += new NodeLabelEditEventHandler(treeView_AfterLabelEdit);
            this.Controls.Add(treeView);

            // Subscribing to static events keeps this control referenced until Dispose removes the
            // handlers.
            FavoriteService.ItemCreated += new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemCreated);
            FavoriteService.ItemDeleted += new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemDeleted);
            FavoriteService.ItemUpdated += new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemUpdated);
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            RefreshTree();
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        #region 建树
        /// <summary>
        /// 按当前收藏夹重建整棵树；未登录时树为空。
        /// </summary>
        public void RefreshTree()
        {
            // BeginUpdate/EndUpdate avoids repainting for every node while the whole tree is
            // rebuilt.
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            FavoriteGroup root = FavoriteService.FavoriteGroup;
            if (root != null)
            {
                TreeNode node = CreateNode(root);
                treeView.Nodes.Add(node);
                node.Expand();
                treeView.SelectedNode = node;
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// Builds the subtree recursively. Groups include every child, and links get an icon per
        /// device type.
        /// </summary>
        private TreeNode CreateNode(FavoriteBaseItem item)
        {
            TreeNode node = new TreeNode(item.Name);
            node.Tag = item;
            FavoriteGroup group = item as FavoriteGroup;
            if (group != null)
            {
                node.ImageKey = node.SelectedImageKey = "Group";
                foreach (FavoriteBaseItem child in group.Items)
                {
                    node.Nodes.Add(CreateNode(child));
                }
            }
            else
            {
                FavoriteLinkItem link = item as FavoriteLinkItem;
                if (link != null && link.Device != null)
                {
                    // Each icon is added to the ImageList once per device type name and shared by
                    // every link to that type. For example, two links to cameras of the same class
                    // both use one entry.
                    string key = link.Device.GetType().Name;
                    System.Drawing.Image image = ImageListHelper.GetImage16X16(link.Device.GetType());
                    if (!imageList.Images.ContainsKey(key) && image != null)
                    {
                        imageList.Images.Add(key, image);
                    }
                    node.ImageKey = node.SelectedImageKey = key;
                }
            }
            return node;
        }
        #endregion

        #region 收藏夹事件
        void FavoriteService_ItemCreated(object sender, FavoriteItemEventArgs e)
        {
            // A created item is placed only when its parent group is already shown. The deep
            // search under the parent skips items that already have a node, which prevents
            // duplicate nodes.
            TreeNode parent = TreeViewHelper.GetNodeByTag(treeView, e.Item.Parent);
            if (parent != null && TreeViewHelper.GetNodeByTag(parent, e.Item, true) == null)
            {
                TreeNode node = CreateNode(e.Item);
                parent.Nodes.Add(node);
                parent.Expand();
                treeView.SelectedNode = node;
            }
        }

        /// <summary>
        /// Remove also drops the node's subtree, so deleting a group clears its children from the
        /// view.
        /// </summary>
        void FavoriteService_ItemDeleted(object sender, FavoriteItemEventArgs e)
        {
            TreeNode node = TreeViewHelper.GetNodeByTag(treeView, e.Item);
            if (node != null)
            {
                node.Remove();
            }
        }

        void FavoriteService_ItemUpdated(object sender, FavoriteItemEventArgs e)
        {
            TreeNode node = TreeViewHelper.GetNodeByTag(treeView, e.Item);
            // The text is written only when it differs, which avoids touching a node whose label
            // edit already set the same name.
            if (node != null && node.Text != e.Item.Name)
            {
                node.Text = e.Item.Name;
            }
        }

        void Instance_Logined(object sender, EventArgs e)
        {
            RefreshTree();
        }

        void Instance_Logouted(object sender, EventArgs e)
        {
            // The tree is only cleared here. It is rebuilt on the next login.
            treeView.Nodes.Clear();
        }
        #endregion

        #region 树操作
        void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            // 右键在菜单打开之前先选中节点，菜单命令作用于选中项
            TreeNode node = treeView.GetNodeAt(e.Location);
            if (e.Button == MouseButtons.Right && node != null)
            {
                treeView.SelectedNode = node;
            }
        }

        void treeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Only nodes whose Tag is a favorite item can be renamed.
            e.CancelEdit = !(e.Node.Tag is FavoriteBaseItem);
        }

        void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label 为 null 表示未修改；空名称不接受
            if (e.Label == null)
            {
                return;
            }
            if (e.Label.Trim().Length == 0)
            {
                e.CancelEdit = true;
                return;
            }
            // The model receives the label as typed. The trim is used only to reject blank names.
            FavoriteBaseItem item = e.Node.Tag as FavoriteBaseItem;
            if (item != null)
            {
                item.Name = e.Label;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These handlers match the subscriptions made in the constructor. Removing them
                // releases the control from the static events.
                FavoriteService.ItemCreated -= new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemCreated);
                FavoriteService.ItemDeleted -= new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemDeleted);
                FavoriteService.ItemUpdated -= new EventHandler<FavoriteItemEventArgs>(FavoriteService_ItemUpdated);
                ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
                ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            }
            base.Dispose(disposing);
        }
    }
}
