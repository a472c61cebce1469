/*
 * Explorer panel showing the patrol tree: a root node with one child per local screen wall, with
 * further nodes added by PatrolManager.InitTree. The constructor wires tree events, builds an
 * image list whose order fixes the ImageIndex values used by the nodes, fills the tree, then
 * attaches a context menu from the add-in tree. Selection and double-click are passed on as
 * ItemSelected and ItemDoAction, each carrying the clicked node's Tag as IIDName. In-place renames
 * are saved only for PatrolBaseItem tags whose ParentType is not -1.
 */
using System;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module.Collection;

namespace VideoWallPatrol
{
    /// <summary>
    /// 电视墙轮询队列列表窗口
    /// </summary>
    class PatrolExplorerContent:TreeViewSearchable,IExplorerViewContent
    {
        /// <summary>
        /// The one tree control, returned by both the TreeView and Control properties.
        /// </summary>
        TreeView tv = new TreeView();
        /// <summary>
        /// 构造
        /// </summary>
        public PatrolExplorerContent()
        {
            tv.AfterLabelEdit += new NodeLabelEditEventHandler(tv_AfterLabelEdit);
            tv.AfterSelect += new TreeViewEventHandler(tv_AfterSelect);
            tv.MouseDown += new MouseEventHandler(tv_MouseDown);
            tv.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tv_NodeMouseDoubleClick);
            tv.ShowLines = false;
            // Images are added in a fixed order, so their indexes are 0 to 5; InitWall uses 2 for
            // the root and 1 for each wall node.
            ImageList icons = new ImageList();
            icons.Images.Clear();
            icons.Images.Add(ResourceService.GetBitmap("Icons.16x16.OpenFolderBitmap"));
            icons.Images.Add(ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.ScreenWall"));
            icons.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.PatrolRoot"));
            icons.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.Patrol"));
            icons.Images.Add(ResourceService.GetBitmap("VideoWallPatrol.PlayState"));
            icons.Images.Add(ResourceService.GetBitmap("VideoWallPatrol.PauseState"));
            tv.ImageList = icons;
            // InitWall runs first, so the root and wall nodes are already in tv when
            // PatrolManager.InitTree receives it.
            InitWall();
            PatrolManager.Instance.InitTree(tv);
            CreateTreeMenu();
        }

        private void CreateTreeMenu()
        {
            string path = "/Zxvnms/Workbench/VideoWallPatrol/Explorer/PatrolMenus";
            // When the menu path is absent from the add-in tree, the tree gets no context menu.
            if (AddInTree.ExistsTreeNode(path))
            {
                tv.ContextMenuStrip = MenuService.CreateContextMenu(tv, path);
            }
        }

        /// <summary>
        /// Clicking a node other than the selected one selects it and turns label editing off;
        /// clicking the selected node turns editing on, so only a second click on a selected node
        /// can start a rename. Clicks on empty space, or while nothing is selected, leave LabelEdit
        /// as it is.
        /// </summary>
        void tv_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode n = tv.GetNodeAt(e.Location);
            if (n != null && tv.SelectedNode != null)
            {
                if (n != tv.SelectedNode)
                {
                    tv.LabelEdit = false;
                    tv.SelectedNode = n;
                }
                else
                {
                    tv.LabelEdit = true;
                }
            }
        }

        /// <summary>
        /// The root node has no Tag and wall nodes hold a LocalScreenWall, so the item in the event
        /// args may be null, depending on what LocalScreenWall implements.
        /// </summary>
        void tv_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (this.ItemDoAction != null)
            {
                this.ItemDoAction(this, new IDNameEventArgs(e.Node.Tag as IIDName));
            }

        }

        /// <summary>
        /// Only PatrolBaseItem tags with ParentType other than -1 are renamed and saved; every
        /// other node, including the root and wall nodes, has its edit cancelled and keeps its old
        /// text.
        /// </summary>
        void tv_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node.Tag is PatrolBaseItem)
            {
                PatrolBaseItem bas = e.Node.Tag as PatrolBaseItem;
                if (bas.ParentType!=-1)
                {
                    // e.Label is null when the edit ends without a change, so the node's current
                    // text is kept as the name.
                    bas.Name = e.Label == null ? e.Node.Text : e.Label;
                    bas.Save();
                }
                else
                {
                    e.CancelEdit = true;
                }
            }
            else
            {
                e.CancelEdit = true;
            }

        }

        /// <summary>
        /// Relays every selection change, including the one made by InitWall, provided a handler is
        /// attached.
        /// </summary>
        void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.ItemSelected != null)
            {
                this.ItemSelected(this, new IDNameEventArgs(e.Node.Tag as IIDName));
            }

        }

        /// <summary>
        /// 初始化电视墙
        /// </summary>
        private void InitWall()
        {
            // Walls come from the module manager; each one becomes a child of the root, with the
            // wall object stored in the node's Tag.
            IDNameCollection<LocalScreenWall> walls = TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<LocalScreenWall>();
            TreeNode root = new TreeNode(ResourceService.GetString("VideoWallPatrol.PatrolQueue"));
            this.tv.Nodes.Add(root);
            root.ImageIndex = 2;
            root.SelectedImageIndex = root.ImageIndex;
            foreach (LocalScreenWall wall in walls)
            {
                TreeNode node = new TreeNode(wall.Name);
                node.Tag = wall;
                node.ImageIndex = 1;
                node.SelectedImageIndex = node.ImageIndex;
                root.Nodes.Add(node);
            }
            root.Expand();
            // Selects the first wall when there is one; because this runs inside the constructor,
            // ItemSelected has no subscribers yet, so no ItemSelected is raised for this
            // selection.
            if (root.Nodes.Count > 0)
            {
                tv.SelectedNode = root.Nodes[0];
            }
        }

        #region IExplorerViewContent 成员

        /// <summary>
        /// 可检索窗口中的树
        /// </summary>
        public override TreeView TreeView
        {
            get
            {
                return tv;
            }
        }

        /// <summary>
        /// 获取控件
        /// </summary>
        public Control Control
        {
            get
            {
                return tv;
            }
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        public string TitleName
        {
            get
            {
                // Uses the same resource string as the root node's text.
                return ResourceService.GetString("VideoWallPatrol.PatrolQueue");
            }
        }

        /// <summary>
        /// 选择项
        /// </summary>
        /// <param name="item"></param>
        public void SelectItem(TORTAVIA.NetView.Module.IIDName item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 选择发生改变
        /// </summary>
        public event EventHandler<IDNameEventArgs> ItemSelected;

        /// <summary>
        /// 双击选项事件
        /// </summary>
        public event EventHandler<IDNameEventArgs> ItemDoAction;

        /// <summary>
        /// 树节点的Tag转化为IIDName
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public TORTAVIA.NetView.Module.IIDName TagConvertToItem(object tag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
        /// <summary>
        /// 实现IDispose
        /// </summary>
        public void Dispose()
        {
        }



        #region ICommand 成员

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
