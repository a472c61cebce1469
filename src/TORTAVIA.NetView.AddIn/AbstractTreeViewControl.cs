/*
 * A WinForms user control hosting a tree view whose context menu and toolbars are built from
 * add-in tree paths that subclasses supply. It keeps the tree in step with ModuleManager: login
 * calls the virtual Init to fill the tree, logout calls UnInit to empty it, and item created,
 * updated or deleted events add, rename or remove the node whose Tag is that item. Dispose raises
 * a flag before UnInit so the tree view itself is disposed too, then detaches every handler the
 * constructor registered. Typing a character moves the selection to the next node whose
 * chs2py.GetFirstChineseSpell result matches it, wrapping around.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    public class AbstractTreeViewControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.TreeView treeView;
        /// <summary>
        /// Built once in the constructor from ToolBarsPath; UpdateToolbar walks this array on every
        /// selection change.
        /// </summary>
        ToolStrip[] TreeViewToolBars;
        TreeViewNodeHistory m_NodeHistory;
        /// <summary>
        /// Set only by Dispose, so UnInit also disposes the tree view; a logout-driven UnInit
        /// leaves it false and only clears the nodes.
        /// </summary>
        private bool m_Disposing;

        protected override void Dispose(bool disposing)
        {
            // Must be set before UnInit runs, otherwise UnInit would clear the nodes but keep the
            // tree view alive.
            m_Disposing = true;
            UnInit();
            // Without this, ModuleManager and ResourceService would keep calling into the disposed
            // control.
            ClearEventHandler();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.treeView = new System.Windows.Forms.TreeView();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.treeView);
            this.panel1.Location = new System.Drawing.Point(15, 107);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(182, 229);
            this.panel1.TabIndex = 3;
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(182, 229);
            this.treeView.TabIndex = 1;
            this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
            // 
            // AbstractTreeViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AbstractTreeViewControl";
            this.Size = new System.Drawing.Size(213, 339);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region construct

        public AbstractTreeViewControl()
        {
            InitializeComponent();
            // ContextMenuPath and ToolBarsPath are virtual and are read inside the base
            // constructor, before any subclass constructor body runs, so overrides must not depend
            // on state that body sets.
            CreateContextMenuStrip(treeView, ContextMenuPath);
            TreeViewToolBars = CreateToolBars(ToolBarsPath);
            m_NodeHistory = new TreeViewNodeHistory(treeView);
            // The toolbar conditions follow the selected node.
            treeView.AfterSelect += delegate { UpdateToolbar(); };
            treeView.KeyPress += new KeyPressEventHandler(this.treeView_KeyPress);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            
            // If login already happened before this control was created, the Logined event has
            // already fired, so Init is called directly here.
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined)
            {
                Init();
            }
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.ItemCreated += new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted += new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated += new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // Rebuilds only the context menu for the new language; the toolbars are left as built.
            CreateContextMenuStrip(treeView, ContextMenuPath);
        }

        protected virtual void Instance_ItemUpdated(object sender, ItemEventArgs e)
        {
            try
            {
                // Items that have no node in this tree yield null and are ignored.
                TreeNode tnSelect = TreeViewHelper.GetNodeByTag(treeView, e.Item);
                if (tnSelect != null)
                {
                    tnSelect.Text = e.Item.Name;
                }
            }
            catch (Exception ex)
            {
                // Failures are reported in a message box instead of propagating out of the event
                // handler.
                MessageService.ShowError(ex.Message);
            }
        }

        protected virtual void Instance_ItemDeleted(object sender, ItemEventArgs e)
        {
            try
            {
                TreeNode tnSelect = TreeViewHelper.GetNodeByTag(treeView, e.Item);
                if (tnSelect != null)
                {
                    tnSelect.Remove();
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }

        protected virtual void Instance_ItemCreated(object sender, ItemEventArgs e)
        {
            try
            {
                // The base handles only SubItem instances, adding the node under the node tagged
                // with its ParentOffice; if that office has no node, nothing is added.
                SubItem SE = e.Item as SubItem;
                if (SE != null)
                {
                    TreeNode SelectNode = TreeViewHelper.GetNodeByTag(treeView, SE.ParentOffice);
                    if (SelectNode == null) { return; }
                    TreeNode newNode = SelectNode.Nodes.Add(e.Item.Name);
                    newNode.Tag = e.Item;
                    newNode.ImageIndex = ImageListHelper.GetImageIndex16X16(e.Item.GetType());
                    newNode.SelectedImageIndex = ImageListHelper.GetImageIndex16X16(e.Item.GetType());
                    SelectNode.Expand();
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
            }
        }

        void Instance_Logined(object sender, EventArgs e)
        {
            this.Init();
        }

        void Instance_Logouted(object sender, EventArgs e)
        {
            UnInit();
        }

        /// <summary>
        /// Each -= builds a new delegate for the same method and target, which matches and removes
        /// the delegate added in the constructor.
        /// </summary>
        void ClearEventHandler()
        {
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Instance_Logined);
            ModuleManager.Instance.ItemCreated -= new EventHandler<ItemEventArgs>(Instance_ItemCreated);
            ModuleManager.Instance.ItemDeleted -= new EventHandler<ItemEventArgs>(Instance_ItemDeleted);
            ModuleManager.Instance.ItemUpdated -= new EventHandler<ItemEventArgs>(Instance_ItemUpdated);
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
        }

        protected virtual void Init() { }

        /// <summary>
        /// Clears the nodes and the navigation history; the tree view is disposed only when Dispose
        /// is the caller. Exceptions from the tree are logged, not rethrown.
        /// </summary>
        protected virtual void UnInit() 
        {
            try
            {
                if (treeView != null && !this.treeView.IsDisposed)
                {
                    treeView.Nodes.Clear();
                    if (m_Disposing)
                    {
                        treeView.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingService.Warn("AbstractTreeViewControl.UnInit出错.", ex);
            }
            // Outside the try, so the history is cleared even if clearing the tree threw.
            m_NodeHistory.Clear();
        }

        #endregion construct

        #region menu

        protected virtual string ContextMenuPath
        {
            get
            {
                return "";
            }
        }

        protected virtual string ToolBarsPath
        {
            get
            {
                return "";
            }
        }

        void CreateContextMenuStrip(Control c, string path)
        {
            if (AddInTree.ExistsTreeNode(path))
            {
                ContextMenuStrip cms = MenuService.CreateContextMenu(c, path);
                // An empty menu is not attached, so the control keeps whatever ContextMenuStrip it
                // had.
                if (cms != null && cms.Items.Count > 0)
                {
                    c.ContextMenuStrip = cms;
                }
            }
        }

        ToolStrip[] CreateToolBars(string path)
        {
            // treeView is passed as the owner object that the toolbar items are created for.
            ToolStrip[] toolstrips = ToolbarService.CreateToolbars(treeView, path);
            if (toolstrips != null)
            {
                foreach (ToolStrip ts in toolstrips)
                {
                    Controls.Add(ts);
                }
            }
            return toolstrips;
        }

        /// <summary>
        /// Re-evaluates each toolbar's item states and repaints it; it is wired to AfterSelect in
        /// the constructor.
        /// </summary>
        internal protected void UpdateToolbar()
        {
            foreach(ToolStrip ts in TreeViewToolBars)
            {
                ToolbarService.UpdateToolbar(ts);
                ts.Refresh();
            }
        }

        #endregion

        public TreeViewNodeHistory NodeHistory
        {
            get { return m_NodeHistory; }
        }

        /// <summary>
        /// Worked example: with 4 nodes and index 2 selected, selIndex becomes 3, 4, 5, 6, so
        /// indices 3, 0, 1, 2 are checked. The search starts after the current node and wraps round
        /// to it. With no selection, checks begin at 0. On an empty tree the loop never runs, so
        /// the modulo is never evaluated.
        /// </summary>
        private void treeView_KeyPress(object sender, KeyPressEventArgs e)
        {
            IList<TreeNode> allNodes = TreeViewHelper.GetAllNodes(this.treeView);
            string findKey = e.KeyChar.ToString();
            TreeNode curNode = this.treeView.SelectedNode;
            int selIndex = -1;
            if (curNode != null)
            {
                selIndex = allNodes.IndexOf(curNode);
            }
            for (int i = 0; i < allNodes.Count; i++)
            {
                selIndex = selIndex + 1;
                int tempSelIndex = selIndex % allNodes.Count;
                if (findKey.ToLower() == chs2py.GetFirstChineseSpell(allNodes[tempSelIndex].Text).ToLower())
                {
                    this.treeView.SelectedNode = allNodes[tempSelIndex];
                    this.treeView.SelectedNode.Checked = true;
                    break;
                }
            }
            // Marks the key handled so the TreeView's own keyboard search doesn't also move the
            // selection.
            e.Handled = true;
        }

        /// <summary>
        /// A right-click on a node selects it, so the context menu's commands see the clicked node
        /// as selected; a click on empty space keeps the current selection.
        /// </summary>
        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point point = new Point();
                point.X = e.X;
                point.Y = e.Y;
                if (treeView.GetNodeAt(point) != null)
                {
                    this.treeView.SelectedNode = treeView.GetNodeAt(point);
                }
            }
        }
    }
}
