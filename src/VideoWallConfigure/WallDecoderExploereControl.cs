/*
 * Shows the local video walls and the decoder tree and reports selections to its listeners.
 * Selecting a wall in the upper tree makes it the wall being edited in the shared wall panel, and
 * the list is rebuilt whenever that panel reports a wall change. The lower tree is filled by the
 * panel's decoder helper and lets output channels be dragged. Every selection or focus change
 * raises ItemSelected with the node's IIDName tag and records which tree it came from; a
 * double-click raises ItemDoAction.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Utility.NetControl;

namespace VideoWallConfigure
{
    /// <summary>
    /// 电视墙、解码器设备视图：上面是本地电视墙列表（选中即在编辑面板中打开），
    /// 下面是局站、解码器和输出通道的树（把输出通道拖到屏上）。FocusTree 记录哪棵树有焦点。
    /// </summary>
    public class WallDecoderExploereControl : UserControl
    {
        internal TreeView tvWall = new TreeView();
        internal MultiSelectTreeview tvDecoder = new MultiSelectTreeview();
        private FocusTree focusTree = FocusTree.Wall;
        private bool initialized;
        /// <summary>
        /// 正在重建电视墙列表：清空列表时树会自己选中别的节点，这些选中不换编辑的墙
        /// </summary>
        private bool filling;

        public event EventHandler<IDNameEventArgs> ItemSelected;
        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public WallDecoderExploereControl()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            tvWall.Dock = DockStyle.Fill;
            tvWall.HideSelection = false;
            tvDecoder.Dock = DockStyle.Fill;
            tvDecoder.HideSelection = false;
            split.Panel1.Controls.Add(tvWall);
            split.Panel2.Controls.Add(tvDecoder);
            this.Controls.Add(split);

            tvWall.Enter += delegate { SetFocusTree(FocusTree.Wall, tvWall.SelectedNode); };
            // Entering a tree reports its current selection again, so listeners follow focus
            // moving between the trees even without a new click.
            tvDecoder.Enter += delegate { SetFocusTree(FocusTree.Decoder, tvDecoder.SelectedNode); };
            tvWall.AfterSelect += new TreeViewEventHandler(tvWall_AfterSelect);
            tvDecoder.AfterSelect += delegate(object sender, TreeViewEventArgs e) { SetFocusTree(FocusTree.Decoder, e.Node); };
            tvWall.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tv_NodeMouseDoubleClick);
            tvDecoder.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tv_NodeMouseDoubleClick);
            tvDecoder.ItemDrag += new ItemDragEventHandler(tvDecoder_ItemDrag);
        }

        /// <summary>
        /// 有焦点的树
        /// </summary>
        public FocusTree FocusTree
        {
            get { return focusTree; }
        }

        /// <summary>
        /// 显示时建立两棵树，并在墙变化时刷新电视墙列表
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The flag keeps a repeated load from filling the decoder tree again or adding a
            // second WallChanged handler.
            if (!initialized)
            {
                initialized = true;
                VideoWallConfigureControl.Instance.wall.decoderAbstract.InitTree(tvDecoder);
                VideoWallConfigureControl.Instance.wall.wallAbstract.WallChanged += new EventHandler(wallAbstract_WallChanged);
                FillWalls();
            }
        }

        private void wallAbstract_WallChanged(object sender, EventArgs e)
        {
            FillWalls();
        }

        /// <summary>
        /// 列出所有本地电视墙，选中编辑面板中的那面
        /// </summary>
        private void FillWalls()
        {
            LocalScreenWall current = VideoWallConfigureControl.Instance.wall.wallAbstract.Wall;
            // Clearing the nodes and setting SelectedNode both raise AfterSelect; while filling is
            // set, tvWall_AfterSelect does not change the edited wall but still reports the
            // selection.
            filling = true;
            tvWall.BeginUpdate();
            tvWall.Nodes.Clear();
            // The image list and index are set on every rebuild, and each wall uses the same
            // ScreenWall icon for its normal and selected states.
            tvWall.ImageList = ImageListHelperEx.ImageList16X16;
            int index = ImageListHelperEx.GetImageIndex16X16(typeof(ScreenWall));
            foreach (LocalScreenWall wall in ModuleManagerHelper.GetItems<LocalScreenWall>())
            {
                TreeNode node = new TreeNode(wall.Name);
                node.Tag = wall;
                node.ImageIndex = index;
                node.SelectedImageIndex = index;
                tvWall.Nodes.Add(node);
                // The comparison is by reference, so only the same wall object as the edited one
                // is reselected; if that wall is gone, no node is selected.
                if (wall == current)
                {
                    tvWall.SelectedNode = node;
                }
            }
            tvWall.EndUpdate();
            filling = false;
        }

        private void tvWall_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LocalScreenWall wall = e.Node.Tag as LocalScreenWall;
            // Only a different wall is assigned, so reselecting the current wall leaves the panel
            // as it is.
            if (wall != null && !filling && wall != VideoWallConfigureControl.Instance.wall.wallAbstract.Wall)
            {
                VideoWallConfigureControl.Instance.wall.wallAbstract.Wall = wall;
            }
            SetFocusTree(FocusTree.Wall, e.Node);
        }

        private void SetFocusTree(FocusTree tree, TreeNode node)
        {
            focusTree = tree;
            if (ItemSelected != null)
            {
                // A null node, or one whose tag is not an IIDName, is reported with a null item.
                ItemSelected(this, new IDNameEventArgs(node == null ? null : node.Tag as IIDName));
            }
        }

        private void tv_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (ItemDoAction != null)
            {
                ItemDoAction(this, new IDNameEventArgs(e.Node.Tag as IIDName));
            }
        }

        /// <summary>
        /// 拖动输出通道：数据是 OutputChannel 对象
        /// </summary>
        private void tvDecoder_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node != null && node.Tag is OutputChannel)
            {
                // Only output channel nodes start a drag; the drag data is the OutputChannel
                // itself, and Copy is the only allowed effect.
                tvDecoder.DoDragDrop(node.Tag, DragDropEffects.Copy);
            }
        }
    }
}
