/*
 * Shows offices, their encoders and the encoders' cameras as a tree built from the module
 * manager's root office. Node tags hold the entities. Selecting a node whose tag is IIDName raises
 * ItemSelected, a left double-click on one raises ItemDoAction, and dragging one starts a drag
 * with its ID as text. The tree is filled in the constructor and again by FillTree or
 * UpdateTreeView, and a right click selects the clicked node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace SixteenVideo
{
    /// <summary>
    /// 经典风格的设备树: 机构、编码器和摄像机. 选中一项发出 ItemSelected, 双击发出 ItemDoAction,
    /// 节点可以拖到播放窗格上(拖的是 ID 文本). 右键菜单取自 ContextMenuPath, 所有者是树.
    /// </summary>
    public class ClassicalStyleExplorerControl : UserControl
    {
        /// <summary>
        /// 设备树
        /// </summary>
        public TreeView treeView1;

        public event EventHandler<IDNameEventArgs> ItemSelected;
        public event EventHandler<IDNameEventArgs> ItemDoAction;

        /// <summary>
        /// 右键菜单的插件树路径, 为空时没有右键菜单
        /// </summary>
        protected virtual string ContextMenuPath
        {
            // Read in the constructor before any derived constructor body runs, so an override
            // must return a value that does not depend on derived-class fields.
            get { return "/Zxvnms/Workbench/SixteenVideos/Explorer/Classical/ContextMenu"; }
        }

        public ClassicalStyleExplorerControl()
        {
            treeView1 = new TreeView();
            treeView1.Dock = DockStyle.Fill;
            treeView1.HideSelection = false;
            try
            {
                // If the shared image list cannot be loaded, the error is logged and the tree runs
                // without icons.
                treeView1.ImageList = ImageListHelperEx.ImageList16X16;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            treeView1.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeView1_NodeMouseDoubleClick);
            treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeView1_NodeMouseClick);
            treeView1.ItemDrag += new ItemDragEventHandler(treeView1_ItemDrag);
            Controls.Add(treeView1);
            if (!string.IsNullOrEmpty(ContextMenuPath))
            {
                treeView1.ContextMenuStrip = MenuService.CreateContextMenu(treeView1, ContextMenuPath);
            }
            // FillTree and the virtual FillOfficeTreeNode also run here, so derived overrides are
            // called during construction.
            FillTree();
        }

        /// <summary>
        /// 选中节点对应的项目
        /// </summary>
        public object SelectedItem
        {
            // The node's Tag, which is an office, encoder or camera entity, or null when nothing
            // is selected.
            get { return treeView1.SelectedNode == null ? null : treeView1.SelectedNode.Tag; }
        }

        /// <summary>
        /// 从根机构开始重新填充设备树
        /// </summary>
        public void FillTree()
        {
            // 本地登录时根机构只是占位，设备在本地数据库路由的根机构下
            Office root = ModuleManager.Instance.IsLocalLogin ? ModuleManager.Instance.DBRoute.RootOffice : ModuleManager.Instance.RootOffice;
            treeView1.BeginUpdate();
            try
            {
                // Old nodes are cleared inside the update block. An exception while filling is
                // logged and leaves whatever part of the tree was already built.
                treeView1.Nodes.Clear();
                if (root != null)
                {
                    TreeNode n = treeView1.Nodes.Add(root.Name);
                    n.ImageIndex = ImageIndex(typeof(Office));
                    n.SelectedImageIndex = n.ImageIndex;
                    FillOfficeTreeNode(n, root);
                    // Only the root is expanded; deeper offices stay collapsed.
                    n.Expand();
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                treeView1.EndUpdate();
            }
        }

        private static int ImageIndex(Type t)
        {
            try
            {
                // Any failure to resolve an icon gives -1 instead of throwing, so a missing icon
                // does not stop the tree from filling.
                return ImageListHelperEx.GetImageIndex16X16(t);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 在节点下填入机构的下级机构, 以及机构中的编码器和它们的摄像机
        /// </summary>
        protected virtual void FillOfficeTreeNode(TreeNode n, Office AOffice)
        {
            // Order under a node: nested offices first, each filled recursively to any depth, then
            // encoders, each with its cameras as children.
            n.Tag = AOffice;
            foreach (Office nestedOffice in AOffice.Items.GetItems<Office>())
            {
                TreeNode nestedN = n.Nodes.Add(nestedOffice.Name);
                nestedN.ImageIndex = ImageIndex(typeof(Office));
                nestedN.SelectedImageIndex = nestedN.ImageIndex;
                FillOfficeTreeNode(nestedN, nestedOffice);
            }
            ICollection<EncoderDevice> encoders = AOffice.Items.GetItems<EncoderDevice>();
            foreach (EncoderDevice e in encoders)
            {
                TreeNode encoderNode = n.Nodes.Add(e.Name);
                encoderNode.Tag = e;
                encoderNode.ImageIndex = ImageIndex(e.GetType());
                encoderNode.SelectedImageIndex = encoderNode.ImageIndex;
                foreach (CameraDevice camera in e.GetSubDevices<CameraDevice>())
                {
                    TreeNode cameraNode = encoderNode.Nodes.Add(camera.Name);
                    cameraNode.Tag = camera;
                    cameraNode.ImageIndex = ImageIndex(camera.GetType());
                    cameraNode.SelectedImageIndex = cameraNode.ImageIndex;
                }
            }
        }

        /// <summary>
        /// 重新填充机构节点
        /// </summary>
        public virtual void UpdateTreeView(TreeNode Node)
        {
            Office office = Node == null ? null : Node.Tag as Office;
            // Only office nodes can be refilled; any other node, or null, is ignored.
            if (office == null) return;
            treeView1.BeginUpdate();
            // Children are rebuilt from the office's current items, so the node itself keeps its
            // expanded state while the new subtree starts collapsed.
            Node.Nodes.Clear();
            FillOfficeTreeNode(Node, office);
            treeView1.EndUpdate();
        }

        void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            IIDName item = e.Node.Tag as IIDName;
            if (item != null && ItemSelected != null)
            {
                ItemSelected(this, new IDNameEventArgs(item));
            }
        }

        void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            IIDName item = e.Node.Tag as IIDName;
            // Only the left button raises the action; a right double-click does nothing here.
            if (e.Button == MouseButtons.Left && item != null && ItemDoAction != null)
            {
                ItemDoAction(this, new IDNameEventArgs(item));
            }
        }

        void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Selecting the clicked node makes SelectedItem refer to it, and this also raises
                // AfterSelect and so ItemSelected.
                treeView1.SelectedNode = e.Node;
            }
        }

        void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            IIDName item = node == null ? null : node.Tag as IIDName;
            if (item != null)
            {
                // The drag carries only the item's ID as plain text and allows copy or move; nodes
                // whose tag is not IIDName cannot be dragged.
                treeView1.DoDragDrop(new DataObject(DataFormats.Text, item.ID), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
    }
}
