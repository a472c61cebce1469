/*
 * Navigation history support for tree views. Three condition evaluators enable the Back, Front and
 * Up menu items from the CanBack, CanFront and CanUp flags of a TreeViewNodeHistory. Three
 * commands call DoBack, DoFront and DoUp on that history. Both the evaluators and the commands do
 * nothing, or report disabled, when no history is found.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn
{
	public class BackConditionEvaluator : HistoryConditionEvaluator 
	{
		public override bool IsValid(object caller, Condition condition)
		{
			TreeViewNodeHistory history = GetTreeViewNodeHistory(caller);
			return history != null && history.CanBack;
		}
	}

	public class FrontConditionEvaluator : HistoryConditionEvaluator 
	{
		public override bool IsValid(object caller, Condition condition)
		{
			TreeViewNodeHistory history = GetTreeViewNodeHistory(caller);
			return history != null && history.CanFront;
		}
	}

	public class UpConditionEvaluator : HistoryConditionEvaluator 
	{
		public override bool IsValid(object caller, Condition condition)
		{
			TreeViewNodeHistory history = GetTreeViewNodeHistory(caller);
			return history != null && history.CanUp;
		}
	}

	/// <summary>
	/// Finds the history through the owning TreeView's ancestors: first a grandparent that is an
	/// AbstractTreeViewControl, then a parent whose Tag is an AbstractTreeViewPad. When the control
	/// matches, its NodeHistory is returned even if null, and the pad is not tried.
	/// </summary>
	public abstract class HistroyCommand : AbstractMenuCommand 
	{
		protected TreeViewNodeHistory GetTreeViewNodeHistory()
		{
            TreeView v = Owner as TreeView;
            if (v != null && v.Parent != null && v.Parent.Parent != null && (v.Parent.Parent) is AbstractTreeViewControl)
            {
                AbstractTreeViewControl control = (v.Parent.Parent) as AbstractTreeViewControl;
                if (control != null)
                {
                    return control.NodeHistory;
                }
            }
            if (v != null && v.Parent != null && v.Parent.Tag is AbstractTreeViewPad)
            {
                return (v.Parent.Tag as AbstractTreeViewPad).NodeHistory;
            }
            return null;
		}
	}

	public class BackCommand : HistroyCommand
	{
		public override void Run() 
		{
			TreeViewNodeHistory history = this.GetTreeViewNodeHistory();
			if(history != null)
			{
				history.DoBack();
			}
		}
	}

	public class FrontCommand : HistroyCommand
	{
		public override void Run() 
		{
			TreeViewNodeHistory history = this.GetTreeViewNodeHistory();
			if(history != null)
			{
				history.DoFront();
			}
		}
	}

	public class UpCommand : HistroyCommand
	{
		public override void Run() 
		{
			TreeViewNodeHistory history = this.GetTreeViewNodeHistory();
			if(history != null)
			{
				history.DoUp();
			}
		}
	}
}
