/*
 * Opens the map view for the root office, or activates the first map view already open instead of
 * creating another.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using ICSharpCode.SharpDevelop.Gui;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using ICSharpCode.SharpDevelop.Util;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI.TreeViewComboBox;
using Garnebex.Framework.Persistence;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowMapCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is MapViewContent)
                {
                    (content as IBaseViewContent).WorkbenchWindow.SelectWindow();
                    return;
                }
            }

            MapViewContent view = new MapViewContent();
            // The root office is assigned only to a newly created view; an already open view keeps
            // whatever Office it shows.
            view.Office = ModuleManager.Instance.RootOffice; 
            WorkbenchSingleton.Workbench.ShowView(view);
        }
    }
}
