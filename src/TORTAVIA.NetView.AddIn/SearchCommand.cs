/*
 * Asks for a piece of text and selects the next node in the owning pad's tree whose text contains
 * it, ignoring case. The search wraps around to the start of the tree. The last text entered
 * becomes the default in the prompt next time.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 在 Pad 的树中按名称查找：输入名称的一部分，从当前选中节点之后开始找下一个名称包含它的节点并选中。
    /// Owner 为 AbstractTreeViewPad。
    /// </summary>
    public class SearchCommand : AbstractMenuCommand
    {
        /// <summary>
        /// Static, so every instance shares it: the prompt is prefilled with the previous search
        /// even when the command runs from a different pad.
        /// </summary>
        private static string s_LastText = "";

        public override void Run()
        {
            AbstractTreeViewPad pad = this.Owner as AbstractTreeViewPad;
            if (pad == null)
            {
                return;
            }
            string text = MessageService.ShowInputBox("查找", "名称:", s_LastText);
            // A cancelled or empty input leaves s_LastText unchanged and does not search.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            s_LastText = text;
            IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(pad.TreeView);
            // IndexOf also returns -1 when the selected node is not in the list, so that case
            // starts from the top just like having no selection.
            int start = pad.TreeView.SelectedNode == null ? -1 : nodes.IndexOf(pad.TreeView.SelectedNode);
            // With an empty node list the loop never runs, so the modulo by zero below is never
            // reached and the "not found" message is shown.
            for (int i = 1; i <= nodes.Count; i++)
            {
                // Starts just after the selection and wraps around, so the selected node itself is
                // checked last. Example: 5 nodes with index 3 selected gives indexes 4, 0, 1, 2,
                // 3. Adding nodes.Count keeps the sum non-negative when start is -1.
                TreeNode node = nodes[(start + i + nodes.Count) % nodes.Count];
                if (node.Text.ToLower().Contains(text.ToLower()))
                {
                    pad.TreeView.SelectedNode = node;
                    node.EnsureVisible();
                    return;
                }
            }
            MessageService.ShowMessage("没有找到: " + text);
        }
    }
}
