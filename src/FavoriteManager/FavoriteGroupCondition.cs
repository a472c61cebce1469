/*
 * Evaluates to true only when the owning tree's selected node carries a FavoriteGroup in its Tag,
 * for menu items that act on groups.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    public class FavoriteGroupCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller != null && caller is TreeView)
            {
                TreeView tree = caller as TreeView;
                if (tree.SelectedNode != null)
                {
                    FavoriteGroup item = tree.SelectedNode.Tag as FavoriteGroup;
                    if (item != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
