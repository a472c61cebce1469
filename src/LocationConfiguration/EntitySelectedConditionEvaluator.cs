/*
 * Decides whether a command is enabled. For a ListView this is while CityListView.isEditing is
 * false, with no selection needed; for a TreeView it is only when a node is selected and not being
 * edited.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace LocationConfiguration
{
    /// <summary>
    /// 根据选择状态确定命令的可执行状态
    /// </summary>
    public class EntitySelectedConditionEvaluator : IConditionEvaluator 
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (caller is ListView)
            {
                ListView lv = caller as ListView;
                if (lv != null)
                {
                    if (CityListView.isEditing == false)
                    {
                        return true;
                    }
                }
            }
            

            if (caller is TreeView)
            {
                TreeView tv = caller as TreeView;
                if (tv != null && tv.SelectedNode != null)
                {
                    if (tv.SelectedNode.IsEditing == false)
                    {
                        return true;
                    }
                }
            }

            // Any other caller, or a view in editing state, disables the command.
            return false;

        }
    }

}
