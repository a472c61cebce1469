using ICSharpCode.Core;

using TreeListView;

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

        /// <summary>
        /// Enabled for a list view with at least one selected item, or a tree view with a selected
        /// node. Any other caller disables the item.
        /// </summary>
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
       
    }
}
