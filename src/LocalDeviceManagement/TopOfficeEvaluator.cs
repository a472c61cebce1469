/*
 * Condition evaluator that is true when the selected node holds an Office and the office's being
 * top-level, meaning it has no ParentOffice, matches the IsTop property (default false); any other
 * selection gives false.
 */
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace LocalDeviceManagement
{
    public class TopOfficeEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            bool necessaryIsTop = condition.Properties.Get<bool>("IsTop", false);

            TreeView tree = caller as TreeView;
            if (tree != null && tree.SelectedNode != null && tree.SelectedNode.Tag is Office)
            {
                Office o = tree.SelectedNode.Tag as Office;
                return necessaryIsTop == (o.ParentOffice == null);
            }

            return false;
        }
    }
}
