/*
 * Condition evaluator that is true when the selected tree entity belongs to ModuleManager's
 * LocalRoute: a SubItem through its IncludedRoute, a Route by being that route.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using System.Windows.Forms;

namespace LocalDeviceManagement
{
    public class MainRouteCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            Route mainRoute = ModuleManager.Instance.LocalRoute;

            TreeView tree = caller as TreeView;
            if (tree != null && tree.SelectedNode != null)
            {
                if (tree.SelectedNode.Tag is SubItem)
                {
                    SubItem si = tree.SelectedNode.Tag as SubItem;
                    return si.IncludedRoute == mainRoute;
                }
                if (tree.SelectedNode.Tag is Route)
                {
                    Route r = tree.SelectedNode.Tag as Route;
                    return r == mainRoute;
                }
            }

            // With no tree, no selection, or a tag that is neither a SubItem nor a Route, the
            // condition is false.
            return false;
        }
    }
}
