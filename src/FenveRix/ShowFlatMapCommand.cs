/*
 * Two commands switch a MapContainer in the video view's work area: one assigns the office
 * selected in a tree view and activates the container, the other deactivates the container it is
 * invoked on.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SixteenVideo;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace FenveRix
{
	class ShowFlatMapCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			TreeView treeView = this.Owner as TreeView;
			if (null != treeView
			    && null != treeView.SelectedNode
			    && treeView.SelectedNode.Tag is Office)
			{
				// Only the first MapContainer among the work area controls receives the office,
				// because the method returns right after.
				foreach (IWorkAreaControl control in (VideoViewContent.Instance.Control as ViewControl).WorkArea.WorkAreaControls)
				{
					if (control is MapContainer)
					{
						MapContainer container = control as MapContainer;
						
						container.Office = treeView.SelectedNode.Tag as Office;
						container.IsActive = true;
						return;
					}
				}
			}
		}
	}
	
	class GotoFlatMapCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer container = Owner as MapContainer;
			if (null != container)
			{
				container.IsActive = false;
			}
		}
	}
}
