/*
 * Switches the owning control's ViewPlayManager to the layout returned by
 * StrategyManager.CycleNextLayout. Nothing happens if the grandparent is not a ViewPlayManager.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    class NextLayout : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {       
            ViewPlayManager  viewPlayManager = (((Owner as Control).Parent.Parent) as ViewPlayManager);
            if (viewPlayManager != null)
            {
                viewPlayManager.CurrentLayout = viewPlayManager.StrategyManager.CycleNextLayout;
            }
        }
    }
}
