/*
 * Reports true only when the caller is a TreeView whose selected node carries a Device tag, the
 * same checks the alarm linkage command makes before opening its form.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace AlarmLinkage
{
    public class AlarmLinkageConfigConditionEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            TreeView treeView = caller as TreeView;
            if (treeView != null)
            {
                if (treeView.SelectedNode != null)
                {
                    if (treeView.SelectedNode.Tag is Device)
                    {
                        return true;
                    }
                }
            }
            // Non-TreeView callers, no selection or a non-Device tag all give false.
            return false;
        }
    }
}
