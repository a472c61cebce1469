/*
 * Calls RestoreOrder on the StrategyManager of the Manager found from the owning control.
 */
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    class ReStoreOrder : SixteenVideoMenuCommand
    {
        protected override void InternalRun()
        {
            Manager.StrategyManager.RestoreOrder();
        }
    }
}
