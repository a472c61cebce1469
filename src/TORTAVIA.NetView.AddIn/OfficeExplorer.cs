/*
 * Shows the office hierarchy under ModuleManager's root office as a tree and accepts
 * TreeListViewItem entries dragged onto office nodes, moving their IParentOfficeChangeable Tag to
 * the target office after confirmation. Selecting a node updates SelectedOffice, which raises
 * OfficeSelectChanged and keeps the tree selection in step. RefreshTreeView rebuilds the whole
 * tree, reselects a given office and raises OfficeDeviceRefreshed. While dragging, the hovered
 * node is highlighted and a timer expands it. When an office's parent changes, its node is removed
 * and rebuilt under the new parent's node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    class OfficeExplorer : AbstractTreeViewControl
    {

        /// <summary>
        /// The node highlighted on the previous DragOver; when it changes, the old highlight must
        /// be cleared.
        /// </summary>
        TreeNode beforefocus;
        /// <summary>
        /// Created lazily by SetExpendNode and reused; each Tick expands ExpendNode and then
        /// disables the timer.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Replaced on every DragOver, so the timer expands whichever node was hovered last.
        /// </summary>
        TreeNode ExpendNode;

        public OfficeExplorer()
        {
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            treeView.AllowDrop = true;
            treeView.DragDrop += new DragEventHandler(treeView_DragDrop);
            treeView.DragEnter += new DragEventHandler(treeView_DragEnter);
            treeView.DragOver += new DragEventHandler(treeView_DragOver);
            treeView.DragLeave += new EventHandler(treeView_DragLeave);
            ModuleManager.Instance.ParentOfficeChanged += Instance_ParentOfficeChanged;
        }

        /// <summary>
        /// Only Office entities are handled. The first node tagged with the office is removed, then
        /// a node is re-added under the first node tagged with its ParentOffice. If that parent has
        /// no node, the office is left out of the tree.
        /// </summary>
        void Instance_ParentOfficeChanged(object sender, EntityEventArgs<IParentOfficeChangeable> e)
        {
            if (e.Entity is Office)
            {
                Office office = e.Entity as Office;
                IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(this.treeView);
                foreach (TreeNode node in nodes)
                {
                    if (node.Tag == office)
                    {
                        node.Remove();
                        break;
                    }
                }

                // The list is fetched again because the old list still holds the removed subtree,
                // which must not be matched as the new parent.
                nodes = TreeViewHelper.GetAllNodes(this.treeView);
                foreach (TreeNode node in nodes)
                {
                    if (office.ParentOffice == node.Tag)
                    {
                        TreeNode newNode = node.Nodes.Add(office.Name);
                        newNode.Tag = office;
                        newNode.ImageIndex = 0;
                        newNode.SelectedImageIndex = 1;
                        // Removing the old node discarded its children, so the subtree is rebuilt
                        // from office.Items.
                        FillOfficeTreeNode(newNode, office);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs repeatedly while dragging; only TreeListViewItem data is accepted, and anything
        /// else gets None.
        /// </summary>
        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            TreeListViewItem item = (TreeListViewItem)e.Data.GetData(typeof(TreeListViewItem));

           
            
            if (item == null)
            {

                e.Effect = DragDropEffects.None;
                return;
            }
            e.Effect = DragDropEffects.Move;
            
            Point pt = new Point(e.X, e.Y);
            pt = treeView.PointToClient(pt);
            TreeNode focus = treeView.GetNodeAt(pt);
            if (focus != null)
            {
                // All highlights are cleared only when the hovered node changes, which avoids
                // walking the whole tree on every DragOver over the same node.
                if (beforefocus != focus)
                {
                    this.TreeViewColorReset(treeView);
                }
                beforefocus = focus;
                // The timer expands whatever node is current when it fires, not necessarily the
                // one hovered when it was enabled.
                SetExpendNode(focus);
                // Colours are assigned only when they differ, because DragOver fires continuously.
                if (focus.BackColor != Color.Navy)
                {
                    focus.BackColor = Color.Navy;
                }
                if (focus.ForeColor != Color.White)
                {
                    focus.ForeColor = Color.White;
                }
                // The extra checks apply only when the dragged item is an Office; other items may
                // be dropped on any node.
                Office AOffice = item.Tag as Office;
                if (AOffice != null)
                {
                    Office SOffice = focus.Tag as Office;
                    bool isSubNode = SOffice.IsSubOfficeOf(AOffice);
                    LoggingService.Debug("[" + SOffice.Name + "]" +
                        (isSubNode ? " 是 " : " 不是 ") + "[" + AOffice.Name + "]的子局站");

                    // Dropping an office onto itself or onto an office below it would create a
                    // cycle, and dropping onto its current parent would change nothing, so all
                    // three are refused.
                    if (SOffice==AOffice|| AOffice.ParentOffice == SOffice || isSubNode)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
                e.Effect = DragDropEffects.Move;
                return;
            }
            // Over empty space the highlight is cleared and the drop is refused.
            TreeViewColorReset(treeView);
            e.Effect = DragDropEffects.None;
        }

        #region 热标记
        private void treeView_DragLeave(object sender, EventArgs e)
        {
            this.TreeViewColorReset(treeView);
        }

        /// <summary>
        /// With the 1500 ms interval, the hovered node expands about 1.5 s after the timer is
        /// enabled.
        /// </summary>
        void SetExpendNode(TreeNode tn)
        {
            if (tn != null)
            {
                if (timer == null)
                {
                    timer = new Timer();
                    timer.Interval = 1500;
                    timer.Tick += new EventHandler(timer_Tick);
                }
                this.ExpendNode = tn;
                timer.Enabled = true;
            }
            else
            {
                this.ExpendNode = null;
                timer.Enabled = false;
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            if (this.ExpendNode != null)
            {
                this.ExpendNode.Expand();
            }
            timer.Enabled = false;
        }

        /// <summary>
        /// Resets every node rather than only beforefocus, so no stale highlight survives.
        /// </summary>
        void TreeViewColorReset(TreeView tv)
        {
            IList<TreeNode> allNodes = TreeViewHelper.GetAllNodes(tv);
            foreach (TreeNode tn in allNodes)
            {
                if (tn.BackColor != Color.White)
                {
                    tn.BackColor = Color.White;
                }
                if (tn.ForeColor != Color.Black)
                {
                    tn.ForeColor = Color.Black;
                }
            }
        }
        #endregion 

        private void treeView_DragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Screen coordinates are converted to tree coordinates to find the target node. The user
        /// is asked to confirm with the moved item's name and the target office's name, and only
        /// then is MoveToOffice called. The tree is not edited here.
        /// </summary>
        private void treeView_DragDrop(object sender, DragEventArgs e)
        {

            
            try
            {
                //局站Tree
                TreeListViewItem item = (TreeListViewItem)e.Data.GetData(typeof(TreeListViewItem));

                //鼠标位置
                Point pt1 = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                //鼠标位置上的节点
                TreeNode n = treeView.GetNodeAt(pt1);

                // The highlight is cleared before the confirmation dialog so it doesn't linger
                // while the question is open.
                TreeViewColorReset(treeView);
                //鼠标位置上的节点是office
                if (item != null && n != null && n.Tag is Office)
                {
                    //取得要移动的局站。
                    IParentOfficeChangeable parentOfficeChangeable = item.Tag as IParentOfficeChangeable;
                    if (!(parentOfficeChangeable == null))
                    {
                        if (MessageService.AskQuestion(String.Format(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.DoyouMoveToOffice"), parentOfficeChangeable.Name, (n.Tag as Office).Name)))
                        {
                            parentOfficeChangeable.MoveToOffice(n.Tag as Office);
                            if (parentOfficeChangeable is Office)
                            {
                                item.Expand();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Runs from the base constructor when already logged in, and on each Logined event. At
        /// construction time this class has not yet subscribed treeView_AfterSelect, so selecting
        /// the root then leaves SelectedOffice null.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            try
            {
                FillOfficeTree();
                if (treeView.Nodes.Count > 0)
                {
                    this.treeView.SelectedNode = treeView.Nodes[0];
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        protected override void UnInit()
        {
            // Cleared through the field, so no OfficeSelectChanged is raised on logout.
            m_SelectedOffice = null;
            base.UnInit();
        }

        /// <summary>
        /// Nodes without an Office tag leave SelectedOffice unchanged.
        /// </summary>
        void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                Office office = e.Node.Tag as Office;
                if (office != null)
                {
                    SelectedOffice = office;
                }
            }
        }

        protected override string ContextMenuPath
        {
            get
            {
                return "/Zxvnms/Workbench/EntitiesManager/TreeView/ContextMenu";
            }
        }

        protected override string ToolBarsPath
        {
            get
            {
                return "/Zxvnms/Workbench/EntitiesManager/TreeView/ToolBars";
            }
        }

        /// <summary>
        /// Handles only Office items, using the office icons, and does not call the base, so
        /// SubItem creations are not added to this tree.
        /// </summary>
        protected override void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            try
            {
                if (e.Item is Office)
                {
                    TreeNode selectNode = TreeViewHelper.GetNodeByTag(treeView, ((e.Item as Office)).ParentOffice);
                    TreeNode newNode = selectNode.Nodes.Add(e.Item.Name);
                    newNode.Tag = e.Item;
                    newNode.ImageIndex = 0;
                    newNode.SelectedImageIndex = 1;
                    selectNode.Expand();
                }

            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        #region property
        private Office m_SelectedOffice;
        /// <summary>
        /// Raises OfficeSelectChanged, with the office itself as sender, and then selects the
        /// matching node. Any AfterSelect this causes finds the same office and stops at the
        /// equality check, so there is no loop.
        /// </summary>
        public Office SelectedOffice
        {
            get { return m_SelectedOffice; }
            set
            {
                if (m_SelectedOffice != value)
                {
                    m_SelectedOffice = value;
                    if (OfficeSelectChanged != null)
                    {
                        OfficeSelectChanged(m_SelectedOffice, new EntityEventArgs<Office>(m_SelectedOffice));
                    }
                    treeView.SelectedNode = TreeViewHelper.GetNodeByTag(treeView, value);
                }
            }
        }

        public event EventHandler<EntityEventArgs<Office>> OfficeSelectChanged;
        public event EventHandler<EntityEventArgs<Office>> OfficeDeviceRefreshed;

        #endregion property

        #region method

        /// <summary>
        /// The try/finally ensures EndUpdate runs even if building throws. Image 0 is the normal
        /// node icon and image 1 the selected one, and each rebuild creates a new ImageList.
        /// </summary>
        void FillOfficeTree()
        {
            try
            {
                treeView.BeginUpdate();

                treeView.Nodes.Clear();
                treeView.ImageList = new ImageList();
                treeView.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
                treeView.ImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.BrowserHome"));

                treeView.ImageList.Images.Add(ResourceService.GetIcon("Icons.16x16.TORTAVIA.Office.Open"));

                TreeNode rootNode = treeView.Nodes.Add(ModuleManager.Instance.RootOffice.Name);
                rootNode.ImageIndex = 0;
                rootNode.SelectedImageIndex = 1;
                rootNode.Tag = ModuleManager.Instance.RootOffice;
                FillOfficeTreeNode(rootNode, ModuleManager.Instance.RootOffice);
                rootNode.Expand();
            }
            finally
            {
                treeView.EndUpdate();
            }
        }

        /// <summary>
        /// Recursive, depth first; the Tag of each node is set here, which is why the loop doesn't
        /// set nn.Tag. Only Office entries from Items become nodes.
        /// </summary>
        static void FillOfficeTreeNode(TreeNode n, Office AOffice)
        {
            n.Tag = AOffice;

            foreach (Office office in AOffice.Items.GetItems<Office>())
            {
                TreeNode nn = n.Nodes.Add(office.Name);
                nn.ImageIndex = 0;
                nn.SelectedImageIndex = 1;

                FillOfficeTreeNode(nn, office);


            }
        }

        /// <summary>
        /// Unlike TreeView.BeginUpdate, this only disables the tree so the user can't interact with
        /// it; drawing continues.
        /// </summary>
        internal void BeginUpdate()
        {
            treeView.Enabled = false;
        }

        internal void EndUpdate()
        {
            treeView.Enabled = true;
        }

        #endregion method

        /// <summary>
        /// Handlers are detached before base.Dispose, which clears and disposes treeView.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ModuleManager.Instance.ParentOfficeChanged -= Instance_ParentOfficeChanged;
            treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);
            treeView.DragDrop -= new DragEventHandler(treeView_DragDrop);
            treeView.DragEnter -= new DragEventHandler(treeView_DragEnter);
            treeView.DragOver -= new DragEventHandler(treeView_DragOver);
            treeView.DragLeave -= new EventHandler(treeView_DragLeave);
            base.Dispose(disposing);
        }

        /// <summary>
        /// A rebuild collapses everything but the root, so o's ancestors are expanded explicitly.
        /// Setting SelectedNode runs treeView_AfterSelect, which updates m_SelectedOffice before
        /// OfficeDeviceRefreshed reads it. If o has no node, only the rebuild happens.
        /// </summary>
        public void RefreshTreeView(Office o)
        {
            FillOfficeTree();
            TreeNode NodeToSelect = TreeViewHelper.GetNodeByTag(treeView, o);
            if (NodeToSelect != null)
            {
                ExpandTreeNode(NodeToSelect);
                treeView.SelectedNode = NodeToSelect;
                if (OfficeDeviceRefreshed != null)
                {
                    OfficeDeviceRefreshed(m_SelectedOffice, new EntityEventArgs<Office>(m_SelectedOffice));
                }
            }
        }

        /// <summary>
        /// Treeview控件节点展开。
        /// </summary>
        private void ExpandTreeNode(TreeNode treenode)
        {
            // Walks up to the root, expanding each ancestor so the node becomes visible.
            TreeNode node = treenode;
            while (node != null)
            {
                node.Expand();
                node = node.Parent;
            }
        }
    }
}
