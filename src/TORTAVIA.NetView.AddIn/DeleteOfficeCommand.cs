/*
 * Deletes the BaseItem behind the owning TreeView's selected node once the user confirms. It also
 * supplies a condition evaluator that is true only when the caller is a TreeView whose selected
 * node has a parent, so the root node is never offered.
 */
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public class DeleteOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            System.Windows.Forms.TreeView tv = this.Owner as System.Windows.Forms.TreeView;
            if (tv != null)
            {
                if (tv.SelectedNode != null)
                {
                    BaseItem item = tv.SelectedNode.Tag as BaseItem;
                    // The localized prompt gets the item's Name through string.Format. Delete runs
                    // only when the user answers yes.
                    if (MessageService.AskQuestion(string.Format(ResourceService.GetString("TORTAVIA.EntitiesManager.Doyoudelete"),item.Name)))
                    {
                        item.Delete();
                    }
                }
            }         
        }
    }

    public class DeleteOfficeEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            TreeView tv = caller as TreeView;
            if (tv != null)
            {
                if (tv.SelectedNode != null)
                {
                    if (tv.SelectedNode.Parent != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
