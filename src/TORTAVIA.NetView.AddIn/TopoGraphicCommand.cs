/*
 * Opens the topology view on demand and reuses one that is already open. Both Run and
 * GetTopoViewContentInstance scan the workbench's open views and activate the first
 * TopographicViewContent they find. They create and show a new one only when none is open. The
 * static helper also returns the instance to callers such as the device relation command.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    public class TopoGraphicCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            foreach (IViewContent variable in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (variable is TopographicViewContent)
                {
                    variable.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            TopographicViewContent newContent =new TopographicViewContent();
            WorkbenchSingleton.Workbench.ShowView(newContent);

        }
        internal static TopographicViewContent GetTopoViewContentInstance()
        {
            foreach (IViewContent variable in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (variable is TopographicViewContent)
                {
                    variable.WorkbenchWindow.SelectWindow();
                    return variable as TopographicViewContent;
                }
            }
            TopographicViewContent newContent = new TopographicViewContent();
            WorkbenchSingleton.Workbench.ShowView(newContent);
            return newContent;
        }
    }
}
