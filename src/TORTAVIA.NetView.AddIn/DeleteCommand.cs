/*
 * Gates and runs deletion of the entity selected in a list: the evaluator enables the entry only
 * when a first selected item exists and is neither a PlatformUser nor the module manager's center
 * server, and the command asks the user to confirm before calling Delete on that item, showing any
 * exception's message as an error.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
	#region   删除命令
	public class DeleteBaseItemPropertyEvaluator: IConditionEvaluator
	{
		#region IConditionEvaluator 成员
		public bool IsValid(object caller, Condition condition)
		{
			ListView window = caller as ListView;
			if ( window != null && window.SelectedItems.Count > 0 && window.SelectedItems[0] != null )
			{
				if ( window.SelectedItems[0].Tag is PlatformUser )
				{
					return false;
				}
				else if ( window.SelectedItems[0].Tag == ModuleManager.Instance.CenterServer )
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			return  false;
		}
		#endregion
	}

	public class DeleteBaseItemPropertyCommand : AbstractMenuCommand
	{
		#region AbstractCommand 成员
		public override void Run()
		{
			try
			{
				TreeListView treeListView = Owner as TreeListView;
				if ( treeListView != null && treeListView.SelectedItems.Count > 0 )
				{
					BaseItem delItem = treeListView.SelectedItems[0].Tag as BaseItem;
					string deleteMessage = string.Format( ResourceService.GetString( "TORTAVIA.EntitiesManager.Doyoudelete" ), delItem.Name );
					if ( ICSharpCode.Core.MessageService.AskQuestion( deleteMessage ) )
					{
						delItem.Delete();
					}
				}
			}
			catch ( Exception ex )
			{
				ICSharpCode.Core.MessageService.ShowError( ex.Message );
			}
		}
		#endregion
	}
	#endregion   
}
