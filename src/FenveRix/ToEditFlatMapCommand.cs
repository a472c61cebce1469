/*
 * Opens the flat map editing view for the office selected in a tree view, reusing an open flat map
 * view if one exists.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace FenveRix
{
	class ToEditFlatMapCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			TreeView treeView = this.Owner as TreeView;
			// Nothing happens unless a node is selected and its Tag is an Office.
			if (null != treeView
			    && null != treeView.SelectedNode
			    && treeView.SelectedNode.Tag is Office)
			{
				foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
				{
					if (content is FlatMapViewContent)
					{
						content.WorkbenchWindow.SelectWindow();
						(content as FlatMapViewContent).TreeViewControl.SelectedOffice = treeView.SelectedNode.Tag as Office;
						return ;
					}
				}
				// No flat map view was open, so the singleton is shown first and then given the
				// office.
				WorkbenchSingleton.Workbench.ShowView(FlatMapViewContent.Instance);
				FlatMapViewContent.Instance.TreeViewControl.SelectedOffice = treeView.SelectedNode.Tag as Office;
			}
		}
	}
}
