/*
 * Condition evaluator that checks whether the selected entity belongs to the local database route
 * and compares that with the IsLocal property, which defaults to true. A SubItem is judged by its
 * IncludedRoute and a Route by its own type. A missing tree, a missing selection or any other tag
 * gives false.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using System.Windows.Forms;

namespace LocalDeviceManagement
{
    public class LocalDBRouteCondition : IConditionEvaluator
    {
        /// <summary>
        /// The static constructor registers this assembly's image and string resources once, before
        /// the type is first used, so resource keys looked up with ResourceService can resolve.
        /// </summary>
        static LocalDBRouteCondition()
        {
            ResourceService.RegisterImages("LocalDeviceManagement.BitmapResources", typeof(LocalDBRouteCondition).Assembly);
            ResourceService.RegisterStrings("LocalDeviceManagement.StringResources", typeof(LocalDBRouteCondition).Assembly);
        }

        public bool IsValid(object caller, Condition condition)
        {
            bool isLocal = condition.Properties.Get<bool>("IsLocal", true);

            TreeView tree = caller as TreeView;
            if (tree != null && tree.SelectedNode != null)
            {
                if (tree.SelectedNode.Tag is SubItem)
                {
                    SubItem si = tree.SelectedNode.Tag as SubItem;
                    return isLocal == (si.IncludedRoute is LocalDBRoute);
                }
                if (tree.SelectedNode.Tag is Route)
                {
                    Route r = tree.SelectedNode.Tag as Route;
                    return isLocal == (r is LocalDBRoute);
                }
            }

            return false;
        }
    }
}
