/*
 * Condition evaluator that is true only when the tree's selected node holds a SubItem whose IsNew
 * equals the condition's IsNew property (default false); any other caller or selection gives
 * false.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;

namespace LocalDeviceManagement
{
    public class IsEntityNewEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            TreeView tree = caller as TreeView;
            bool isNew = condition.Properties.Get<bool>("IsNew", false);
            if (tree != null && tree.SelectedNode != null && tree.SelectedNode.Tag is SubItem)
            {
                SubItem si = tree.SelectedNode.Tag as SubItem;
                return si.IsNew == isNew;
            }

            return false;
        }
    }
}
