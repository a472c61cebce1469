/*
 * Commands that either open the video wall play view or bring an open one forward and redraw it,
 * plus a toggle for the classical-style explorer view.
 */
using System;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;

namespace VideoWallPlay
{
    public class ShowVideoWallPlayCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Reuses the first open play view found; a new one is shown only when none exists.
            foreach (IViewContent vc in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (vc is VideoWallPlayViewContent)
                {
                    vc.WorkbenchWindow.SelectWindow();
                    vc.RedrawContent();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new VideoWallPlayViewContent());
        }
    }

    public class ClassicalStyleViewContentCheckableCommand : ExplorerViewCheckableCommand
    {
        protected override Type GetViewContentType()
        {
            return typeof(ClassicalStyleExplorerContent);
        }
    }
}
