/*
 * Shows the video wall configuration view, reusing one that is already open. The first open view
 * of that type is brought to the front and no new view is created. Only when none is open is a new
 * one shown.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Utility;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    public class ShowVideoWallConfigureCommand : CatchedExceptionCommand
    {
        protected  override void InternalRun()
        {
            foreach (IViewContent c in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (c is VideoWallConfigureViewContent)
                {
                    c.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new VideoWallConfigureViewContent());
        }
    }
}
