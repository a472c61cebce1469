/*
 * Keeps its own list of selected nodes alongside the TreeView's single selection and paints those
 * nodes in highlight colours. OnBeforeSelect uses the Ctrl key to decide whether to reset the list
 * or toggle the node, and OnAfterSelect adds the newly selected node.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORTAVIA.NetView.Utility.NetControl
{
    /// <summary>
    /// 可多选的树：按住 Ctrl 点击节点把它加入或移出选择，普通点击只选中该节点。
    /// SelectedNode 仍是最后点击的节点。
    /// </summary>
    public class MultiSelectTreeview : TreeView
    {
        private List<TreeNode> m_SelectedNodes = new List<TreeNode>();

        /// <summary>
        /// 选中的所有节点
        /// </summary>
        public List<TreeNode> SelectedNodes
        {
            get { return m_SelectedNodes; }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            // Without Ctrl, every highlighted node is repainted normally and the list is cleared,
            // so the click leaves one selected node.
            if ((ModifierKeys & Keys.Control) == 0)
            {
                foreach (TreeNode n in m_SelectedNodes)
                {
                    Paint(n, false);
                }
                m_SelectedNodes.Clear();
            }
            else if (e.Node != null && m_SelectedNodes.Contains(e.Node))
            {
                // Ctrl+点击已选中的节点：取消它的选择
                m_SelectedNodes.Remove(e.Node);
                Paint(e.Node, false);
                // Cancelling the select stops OnAfterSelect, which would otherwise add the node
                // straight back.
                e.Cancel = true;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // The Contains check keeps each node in the list only once.
            if (e.Node != null && !m_SelectedNodes.Contains(e.Node))
            {
                m_SelectedNodes.Add(e.Node);
                Paint(e.Node, true);
            }
            base.OnAfterSelect(e);
        }

        private void Paint(TreeNode node, bool selected)
        {
            node.BackColor = selected ? SystemColors.Highlight : BackColor;
            node.ForeColor = selected ? SystemColors.HighlightText : ForeColor;
        }
    }
}
