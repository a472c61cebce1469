/*
 * Opens the device relation map view, or activates the first one already open, so this command
 * never shows two. A new view is created only when the scan finds none.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    public class ShowDeviceRelationCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is DeviceRelationMapViewContent)
                {
                    (content as IBaseViewContent).WorkbenchWindow.SelectWindow();
                    return;
                }
            }

            DeviceRelationMapViewContent view = new DeviceRelationMapViewContent();
            WorkbenchSingleton.Workbench.ShowView(view);
        }
    }
}
