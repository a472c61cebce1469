/*
 * Tree pad that lists items either by type or by office, filtered by a TypeSet; it refills itself
 * on login and clears on logout. The last constructed pad is exposed through the static Instance.
 * Selecting a node tagged with a Type reuses or opens a SubItemViewContent and loads the items of
 * that type into it, while other selections go to the base pad.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn.Pads.ItemTypeBrower
{
    internal class ItemTypeExplorerPad : AbstractTreeViewPad
    {
        /// <summary>
        /// Set both in PreConstruction and in the constructor, so it points at the newest pad.
        /// </summary>
        private static ItemTypeExplorerPad m_Instance;

        private TypeSet m_Filter = new TypeSet();
        private ViewType m_ViewType = ViewType.Type;

        public TypeSet Filter
        {
            get { return m_Filter; }
        }

        public ViewType ViewType
        {
            get { return m_ViewType; }
            set
            {
                // Refills the tree only when the view type actually changes; assigning the same
                // value does nothing.
                if (m_ViewType != value)
                {
                    m_ViewType = value;
                    FillTree();
                }
            }
        }

        public static ItemTypeExplorerPad Instance
        {
            get { return m_Instance; }
        }

        protected override void PreConstruction()
        {
            m_Instance = this;
        }

        public ItemTypeExplorerPad()
        {
            m_Instance = this;

            // Fills at once if the user is already logged in; otherwise the Logined handler below
            // fills the tree later.
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined)
            {
                FillTree();
            }

            // These handlers are anonymous and are not removed here, so each pad instance keeps
            // reacting to login and logout.
            ModuleManager.Instance.Logined += delegate(object sender, EventArgs e)
            {
                FillTree();
            };
            ModuleManager.Instance.Logouted += delegate(object sender, EventArgs e)
            {
                TreeView.Nodes.Clear();
            };
        }

        private void FillTree()
        {
            // The Office view uses FillOfficeTree; every other ViewType value falls through to the
            // item type tree.
            if (this.ViewType == ViewType.Office)
            {
                TreeViewHelper.FillOfficeTree(TreeView, Filter);
                return;
            }
            TreeViewHelper.FillItemTypeTree(TreeView, Filter);
        }

        protected override IList<SubItem> GetSubItems(SubItem si)
        {
            // This pad supplies no sub-items for a single SubItem.
            return null;
        }

        protected override void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is Type)
            {
                SubItemViewContent content = null;
                // Only the first open SubItemViewContent is reused; a new one is created and shown
                // only when none is open.
                foreach (IViewContent view in WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (view is SubItemViewContent)
                    {
                        content = view as SubItemViewContent;
                        break;
                    }
                }

                if (content == null)
                {
                    content = new SubItemViewContent();
                    WorkbenchSingleton.Workbench.ShowView(content);
                }
                else
                {
                    content.WorkbenchWindow.SelectWindow();
                }

                Type type = e.Node.Tag as Type;
                content.Items = ModuleManagerHelper.GetItems(type);
                // Owner is cleared, and focus is given back to the tree after the view has been
                // shown or selected.
                content.Owner = null;
                TreeView.Select();
                return;
            }
            base.TreeView_AfterSelect(sender, e);
        }

        protected override IList<SubItem> GetSubItemsByNode(TreeNode tn)
        {
            IList<SubItem> items = new List<SubItem>();
            if (tn != null)
            {
                // Only direct children are collected, not deeper descendants, and untagged nodes
                // are skipped.
                foreach (TreeNode node in tn.Nodes)
                {
                    if (node.Tag != null)
                    {
                        items.Add(node.Tag as SubItem);
                    }
                }
            }
            return items;
        }

        public override void Module_Logined(object sender, EventArgs e)
        {
            // Always builds the item type tree, whatever ViewType is set.
            TreeViewHelper.FillItemTypeTree(TreeView, Filter);
        }

        protected override string ContextMenuPath
        {
            get { return ""; }
        }

        protected override string ToolBarPath
        {
            get { return "/Zxvnms/Workbench/Pads/ItemTypeExplorerPad/ToolBar"; }
        }
    }
}
