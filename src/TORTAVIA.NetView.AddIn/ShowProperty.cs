/*
 * Property editing for list and tree selections. The evaluator enables the command when the caller
 * is a ListView with a selected row or a TreeView with a selected node. The command opens
 * DefaultItemEditor for that selection's BaseItem tag.
 */
using ICSharpCode.Core;


using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Controls;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowPropertyConditionEvaluator : IConditionEvaluator
    {

        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            ListView listView = caller as ListView;
            if (listView != null && listView.SelectedItems.Count > 0)
            {
                return true;
            }

            TreeView treeView = caller as TreeView;
            if (treeView != null && treeView.SelectedNode != null)
            {
                return true;
            }

            return false;             
        }

        #endregion
    }

    public class ShowBaseItemPropertyCommand : AbstractMenuCommand
    {
        public ShowBaseItemPropertyCommand() : base()
        {
                      
        }

        /// <summary>
        /// Opens the editor of the selected list row or tree node.
        /// </summary>
        public override void Run()
        {
            BaseItem item = null;
            ListView listView = this.Owner as ListView;
            if (listView != null && listView.SelectedItems.Count > 0)
            {
                // Only the first selected row is used; a tag that is not a BaseItem leaves item
                // null, and no editor opens.
                item = listView.SelectedItems[0].Tag as BaseItem;
            }
            // An Owner is either a list or a tree, never both, so at most one branch sets item.
            TreeView treeView = this.Owner as TreeView;
            if (treeView != null && treeView.SelectedNode != null)
            {
                item = treeView.SelectedNode.Tag as BaseItem;
            }
            if (item != null)
            {
                DefaultItemEditor.Show(item);
            }
        }
       
    }
}
