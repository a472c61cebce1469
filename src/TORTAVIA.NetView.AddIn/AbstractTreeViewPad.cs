using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// Pad containing TreeView control.
    /// </summary>
    /// <remarks>
    /// This class serves as a base class for other pad containg a TreeView.
    /// It provides the ContextMenu, Toolbar, Workbench methods basic construction.
    /// </remarks>
    public abstract class AbstractTreeViewPad : AbstractPadContent
    {
        private TreeViewNodeHistory m_NodeHistory;
        /// <summary>
        /// Panel which contains all other stull of the Pad.
        /// </summary>
        private Panel m_Panel = new Panel();
        /// <summary>
        /// TreeView being used in the Pad.
        /// </summary>
        private TreeView m_TreeView = new TreeView();

        public ToolStrip[] ToolBars;

        /// <summary>
        /// Runs PreConstruction, ContextMenuPath and ToolBarPath from the base constructor, before
        /// any derived constructor body, so overrides may only use state set by field initializers
        /// or by PreConstruction.
        /// </summary>
        public AbstractTreeViewPad()
        {
            // 预构造过程            
            this.PreConstruction();

            // 普通节点构造
            ModuleManager.Instance.Logined += Module_Logined;
            ModuleManager.Instance.Logouted += Module_Logouted;
            ModuleManager.Instance.ItemUpdated += Module_ItemUpdated;
            ModuleManager.Instance.ItemDeleted += Module_ItemDeleted;

            // The history hears of a selection first, so the toolbar updated below sees it.
            m_NodeHistory = new TreeViewNodeHistory(m_TreeView);
            TreeView.AfterSelect += TreeView_AfterSelect;

            // The tree is added before the toolbars so that, with Dock Fill, it takes only the
            // space the docked toolbars leave.
            m_Panel.Controls.Add(m_TreeView);
            // The panel names its pad, so the tree's menu commands can reach the pad's history.
            m_Panel.Tag = this;

            CreateContextMenuStrip();
            CreateToolBars();
            if (ToolBars != null)
            {
                foreach (ToolStrip toolBar in ToolBars)
                {
                    m_Panel.Controls.Add(toolBar);
                }
            }
            m_TreeView.Dock = DockStyle.Fill;

            TreeView.KeyPress += TreeView_KeyPress;
        }

        void TreeView_KeyPress(object sender, KeyPressEventArgs e)
        {

            IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(TreeView);

            #region 查询节点名
            string c = e.KeyChar.ToString();
            // Enter opens the search command owned by this pad.
            if (e.KeyChar == '\r')
            {
                SearchCommand scmd = new SearchCommand();
                scmd.Owner = this;
                scmd.Run();
            }
            #endregion 查询节点名

            #region 快速定位节点
            TreeNode goCurNode = this.TreeView.SelectedNode;
            int d = -1;
            if (goCurNode != null)
            {
                d = nodes.IndexOf(goCurNode);
            }
            // Starts just after the selected node and wraps around. With 5 nodes and index 3
            // selected, it checks 4, 0, 1, 2, then 3. With no selection, or a node missing from
            // the list, d stays -1 and the search starts at 0. With no nodes the loop never runs,
            // so there is no modulo by zero.
            for (int i = 0; i < nodes.Count; i++)
            {
                d++;
                int m = d % (nodes.Count);
                // The typed character is matched case-insensitively against the first spelling
                // letter of the node text, not its first character.
                if (c.ToLower() == chs2py.GetFirstChineseSpell(nodes[m].Text).ToLower())
                {
                    this.TreeView.SelectedNode = nodes[m];
                    this.TreeView.SelectedNode.Checked = true;
                    LoggingService.Info(this.TreeView.SelectedNode.Text);
                    break;
                }
            }
            // Marks every key as handled, so the TreeView's own key search never runs.
            e.Handled = true;
            #endregion 快速定位节点
        }

        /// <summary>
        /// Pre-construction handler to be proceeded before the construction of the Pad. <br/>
        /// You can override the method to have your own pre-construction handler.
        /// </summary>
        protected virtual void PreConstruction()
        {
        }

        /// <summary>
        /// Module_ItemDeleted事件
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="e">ModuleManger抛出的监听事件参数</param>
        private void Module_ItemDeleted(object sender, ItemEventArgs e)
        {
            // Items that are not shown in this tree are ignored.
            TreeNode node = TreeViewHelper.GetNodeByTag(TreeView, e.Item);
            if (node != null)
            {
                node.Remove();
            }
        }

        /// <summary>
        /// Module_ItemUpdataed事件
        /// </summary>
        /// <param name="sender">触发事件者</param>
        /// <param name="e">ModuleManger抛出的监听事件参数</param>
        protected virtual void Module_ItemUpdated(object sender, ItemEventArgs e)
        {
            TreeNode tn = TreeViewHelper.GetNodeByTag(TreeView, e.Item);
            if (tn != null)
            {
                // Only the caption is refreshed. Child nodes are left unchanged.
                tn.Text = e.Item.Name;
            }
        }

        /// <summary>
        /// TreeView_AfterSelect事件
        /// </summary>
        /// <param name="sender">触发事件者</param>
        /// <param name="e">TreeView事件作为参数</param>
        protected virtual void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The toolbar conditions (history, selection) follow the selected node.
            UpdateToolBars();
            // Nodes without a Tag change neither the property grid nor the document view.
            if (e.Node.Tag == null) return;

            // A non-null list from GetSubItemsByNode replaces this one. If the Tag is not a
            // SubItem, GetSubItems receives null.
            IList<SubItem> sis = this.GetSubItems(e.Node.Tag as SubItem);
            IList<SubItem> siTemp = this.GetSubItemsByNode(e.Node);
            if (siTemp != null)
            {
                sis = siTemp;
            }

            if (PropertyPad.Grid != null)
            {
                PropertyPad.Grid.SelectedObject = e.Node.Tag;
            }

            SubItemViewContent siv = null;
            // Reuses the first open SubItemViewContent, so all pads share one document view.
            foreach (IViewContent ivc in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (ivc is SubItemViewContent)
                {
                    siv = ivc as SubItemViewContent;
                    break;
                }
            }

            if (siv == null)
            {
                siv = new SubItemViewContent();
                WorkbenchSingleton.Workbench.ShowView(siv);
                // Attached only when the view is created, so the handler is not added again on
                // later selections.
                siv.WorkbenchWindow.WindowSelected += delegate { siv.UpdateToolbar(); };
            }
            else
            {
                siv.WorkbenchWindow.SelectWindow();
            }
            siv.Items  = sis;
            siv.Owner = e.Node.Tag as SubItem;

            // Showing or selecting the document window takes focus, so focus returns to the tree
            // and typed letters keep reaching KeyPress.
            this.TreeView.Select();
        }

        /// <summary>
        /// Gets the SubItems by Mouse Clicked TreeNode.
        /// </summary>
        /// <param name="tn">TreeNode mouse clicked.</param>
        /// <returns>The List of SubItem the Node have.</returns>
        protected virtual IList<SubItem> GetSubItemsByNode(TreeNode tn)
        {
            return null;
        }

        /// <summary>
        /// Gets the SubItems of the given SubItem.
        /// </summary>
        /// <param name="si">SubItem held by the clicked TreeNode.</param>
        /// <returns>The List of SubItem the Node have.</returns>
        protected abstract IList<SubItem> GetSubItems(SubItem si);

        /// <summary>
        /// Module_Logined event handler, implementation in the inherit class.
        /// <para>
        /// 加载视图，增加节点入口.
        /// </para>
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">事件参数</param>
        public abstract void Module_Logined(object sender, System.EventArgs e);

        /// <summary>
        /// Module_Logouted event handler.
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">事件参数</param>
        private void Module_Logouted(object sender, System.EventArgs e)
        {
            // Logout empties the tree. Module_Logined in the derived pad refills it.
            m_TreeView.Nodes.Clear();
            // The history conditions follow the empty tree too.
            UpdateToolBars();
        }

        /// <summary>
        /// 按当前条件刷新窗格的工具栏（历史、选中项）。
        /// </summary>
        private void UpdateToolBars()
        {
            if (ToolBars != null)
            {
                foreach (ToolStrip toolBar in ToolBars)
                {
                    ToolbarService.UpdateToolbar(toolBar);
                }
            }
        }

        /// <summary>
        /// Control of this Pad.
        /// <para>
        /// Panel which contains all other stull of the Pad.
        /// </para>
        /// </summary>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return m_Panel;
            }
        }

        /// <summary>
        /// TreeView control being used in the Pad.
        /// <para>
        /// Useful for adding Nodes in the Derived Pad.
        /// </para>
        /// </summary>
        public TreeView TreeView
        {
            get
            {
                return m_TreeView;
            }
        }

        internal TreeViewNodeHistory NodeHistory
        {
            get
            {
                return m_NodeHistory;
            }
        }

        /// <summary>
        /// Construct the ContextMenu using each derived Pad Contextmenu-path<br/>
        /// in the Addin tree.
        /// </summary>
        private void CreateContextMenuStrip()
        {
            string contextmenupath = this.ContextMenuPath;
            if (AddInTree.ExistsTreeNode(contextmenupath))
            {
                ContextMenuStrip cms = MenuService.CreateContextMenu(TreeView, contextmenupath);
                // An empty menu is not attached, so a right-click shows nothing.
                if (cms != null && cms.Items.Count > 0)
                {
                    TreeView.ContextMenuStrip = cms;
                }
            }
        }

        protected abstract string ContextMenuPath
        {
            get;
        }

        /// <summary>
        /// Construct the ToolBars using each derived Pad ToolBar-path<br/>
        /// in the Addin tree.
        /// </summary>
        private void CreateToolBars()
        {
            // A PreConstruction override that already filled ToolBars keeps its own toolbars, and
            // the add-in tree path is skipped.
            if (ToolBars == null && AddInTree.ExistsTreeNode(this.ToolBarPath))
            {
                ToolBars = ToolbarService.CreateToolbars(TreeView, this.ToolBarPath);
            }
        }

        protected abstract string ToolBarPath
        {
            get;
        }
    }
}
