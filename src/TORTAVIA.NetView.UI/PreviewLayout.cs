/*
 * Switches the Manager to the layout given by StrategyManager.CyclePreviewLayout; it is the
 * counterpart of NextLayout.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    class PreviewLayout : SixteenVideoMenuCommand
    {
        protected override void InternalRun()
        {
            Manager.CurrentLayout = Manager.StrategyManager.CyclePreviewLayout;
        }
    }
}
