/*
 * Records the tree nodes the user selects, in order, and moves the selection back, forward or to
 * the parent on request. It listens to AfterSelect on the given TreeView. Selections it makes
 * itself while navigating are suppressed by a flag, so they do not add entries. Before answering
 * CanBack or CanFront it drops nodes no longer attached to the tree, so the history stays usable
 * after the tree is rebuilt.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 树节点的浏览历史：记录用户依次选中的节点，可后退、前进，或转到上级节点。
    /// </summary>
    public class TreeViewNodeHistory
    {
        private TreeView m_TreeView;
        /// <summary>
        /// Selected nodes in order; the list never holds the same node twice in a row at the
        /// current position.
        /// </summary>
        private List<TreeNode> m_Nodes = new List<TreeNode>();
        /// <summary>
        /// 当前节点在历史中的位置，没有历史时为 -1。
        /// </summary>
        private int m_Index = -1;
        /// <summary>
        /// 由历史导航引起的选中不再记入历史。
        /// </summary>
        private bool m_Navigating;

        public TreeViewNodeHistory(TreeView treeView)
        {
            this.m_TreeView = treeView;
            this.m_TreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.m_Navigating || e.Node == null)
            {
                return;
            }
            // Reselecting the node already at the current position adds nothing.
            if (this.m_Index >= 0 && this.m_Nodes[this.m_Index] == e.Node)
            {
                return;
            }
            // 新的选中丢弃当前位置之后的前进历史。
            this.m_Nodes.RemoveRange(this.m_Index + 1, this.m_Nodes.Count - this.m_Index - 1);
            this.m_Nodes.Add(e.Node);
            this.m_Index = this.m_Nodes.Count - 1;
        }

        /// <summary>
        /// 节点是否仍在树中：清空树后，旧节点仍记得原来的 TreeView 和上级节点。
        /// </summary>
        private bool InTree(TreeNode node)
        {
            // Walks up to the node's root, then checks that the root is one of the tree's
            // top-level nodes; a detached subtree's root is not.
            while (node.Parent != null)
            {
                node = node.Parent;
            }
            return this.m_TreeView.Nodes.Contains(node);
        }

        /// <summary>
        /// 去掉已不在树中的节点。
        /// </summary>
        private void Prune()
        {
            // Runs backwards so RemoveAt does not shift entries not yet checked; each removal at
            // or before the current position moves the index left by one. Example: [A,B,C] with
            // index 2 and B gone gives [A,C] with index 1.
            for (int i = this.m_Nodes.Count - 1; i >= 0; i--)
            {
                if (!this.InTree(this.m_Nodes[i]))
                {
                    this.m_Nodes.RemoveAt(i);
                    if (i <= this.m_Index)
                    {
                        this.m_Index--;
                    }
                }
            }
            // If the current node and everything before it were removed, the index reaches -1
            // while later entries remain. Example: [A,B] with index 0 and A gone gives [B] with
            // index -1, which this resets to 0.
            if (this.m_Index < 0 && this.m_Nodes.Count > 0)
            {
                this.m_Index = 0;
            }
        }

        public bool CanBack
        {
            get
            {
                this.Prune();
                return this.m_Index > 0;
            }
        }

        public bool CanFront
        {
            get
            {
                this.Prune();
                return this.m_Index >= 0 && this.m_Index < this.m_Nodes.Count - 1;
            }
        }

        public bool CanUp
        {
            get
            {
                TreeNode node = this.m_TreeView.SelectedNode;
                // A top-level node has no parent, so Up is unavailable there.
                return node != null && node.Parent != null && this.InTree(node);
            }
        }

        private void Go(TreeNode node)
        {
            // The flag is raised while setting SelectedNode so the AfterSelect it triggers is
            // ignored; finally clears it even if the selection throws.
            this.m_Navigating = true;
            try
            {
                this.m_TreeView.SelectedNode = node;
                node.EnsureVisible();
            }
            finally
            {
                this.m_Navigating = false;
            }
        }

        public void DoBack()
        {
            if (this.CanBack)
            {
                // The index moves before Go so it already points at the node being selected when
                // AfterSelect fires.
                this.m_Index--;
                this.Go(this.m_Nodes[this.m_Index]);
            }
        }

        public void DoFront()
        {
            if (this.CanFront)
            {
                this.m_Index++;
                this.Go(this.m_Nodes[this.m_Index]);
            }
        }

        /// <summary>
        /// 选中当前节点的上级节点，记入历史。
        /// </summary>
        public void DoUp()
        {
            if (this.CanUp)
            {
                // This runs without the navigation flag, so AfterSelect records the parent as a
                // new entry and discards any forward history.
                this.m_TreeView.SelectedNode = this.m_TreeView.SelectedNode.Parent;
            }
        }

        public void Clear()
        {
            // The AfterSelect subscription stays, so the next selection starts a new history.
            this.m_Nodes.Clear();
            this.m_Index = -1;
        }
    }
}
