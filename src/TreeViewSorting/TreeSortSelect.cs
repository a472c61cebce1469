/*
 * Builds the tree's sort submenu. Each registered ITreeSort that suits the selected node becomes a
 * menu item, and the active one is checked. Clicking an item makes it the active sort and applies
 * its comparer to the tree. The TreeView from the last BuildSubmenu call is kept in m_Tree for the
 * click handler.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    class TreeSortSelect : ISubmenuBuilder
    {
        private TreeView m_Tree = null;
        public ToolStripItem[] BuildSubmenu(Codon codon, object owner)
        {
            m_Tree = owner as TreeView;
            List<ToolStripItem> items = new List<ToolStripItem>();

            foreach (ITreeSort its in TreeSortService.Instance.Sortlist)
            {
                if (IsSortEnable(its, m_Tree))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = its.Name;
                    item.Tag = its;
                    items.Add(item);

                    if (its == TreeSortService.Instance.CheckedTreeSort && owner is TreeView)
                    {
                        item.CheckState = CheckState.Checked;
                    }

                    item.Click += new EventHandler(item_Click);

                }
            }


            return items.ToArray();
        }

        private bool IsSortEnable(ITreeSort its, TreeView tv)
        {
            // With no selected node, no sort is offered. A selected Route or SubItem allows every
            // sort, except that CustomerSort is offered only for the local route or a sub item
            // within it. Other tags allow none.
            object obj = tv.SelectedNode == null ? null : tv.SelectedNode.Tag;
            if (null == tv.SelectedNode)
                return false;

            if (obj is TORTAVIA.NetView.Module.Route)
            {
                return (obj == TORTAVIA.NetView.Module.ModuleManager.Instance.LocalRoute || !(its is CustomerSort));
            }
            else if (obj is TORTAVIA.NetView.Module.Entity.SubItem)
            {
                return ((obj as TORTAVIA.NetView.Module.Entity.SubItem).IncludedRoute == TORTAVIA.NetView.Module.ModuleManager.Instance.LocalRoute || !(its is CustomerSort));
            }

            return false;
        }

        private void item_Click(object sender, EventArgs e)
        {
            TreeSortService.Instance.CheckedTreeSort = (sender as ToolStripItem).Tag as ITreeSort;
            // Assigning TreeViewNodeSorter makes the TreeView re-sort its nodes with the chosen
            // comparer.
            m_Tree.TreeViewNodeSorter = TreeSortService.Instance.CheckedTreeSort.Comparer;

            (sender as ToolStripItem).Click -= new EventHandler(item_Click);
        }

    }
}
