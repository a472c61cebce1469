/*
 * Opens or activates the entities manager view for users passing the Administrator|Operator role
 * check; for all other users the command does nothing.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
	public class ItemViewCommand : AbstractMenuCommand
	{
		public override void Run() 
		{
            if (ModuleManager.Instance.Context.User.IsInRole("Administrator|Operator"))
            {
                // An already open entities manager is activated instead of opening a second one.
                foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    if (content is EntitiesManagerViewContent)
                    {
                        (content as IBaseViewContent).WorkbenchWindow.SelectWindow();
                        return;
                    }
                }

                EntitiesManagerViewContent view = new EntitiesManagerViewContent();
                WorkbenchSingleton.Workbench.ShowView(view );
            }
		}
	}
}
