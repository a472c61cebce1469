/*
 * Checkable menu item that switches the owning ViewPlayManager's StrategyManager.ScreenMode to
 * Width when checked and to Fit when unchecked.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 宽屏模式
    /// </summary>
    class WideScreenModeCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            base.Run();
        }

        public override bool IsChecked
        {
            get
            {
                //设置选中状态
                ViewPlayManager viewPlayManager = (((Owner as MenuCheckBox).Caller as Control).Parent.Parent) as ViewPlayManager;
                // Any mode other than Width reads as unchecked, as does a caller without a
                // ViewPlayManager grandparent.
                if (viewPlayManager != null && viewPlayManager.StrategyManager.ScreenMode == ScreenMode.Width )
                    return true;               
                return false;
            }
            set
            {
                base.IsChecked = value;
                ViewPlayManager viewPlayManager = (((Owner as MenuCheckBox).Caller as Control).Parent.Parent) as ViewPlayManager;
                if (viewPlayManager != null)
                {
                   // Unchecking always chooses Fit, whatever mode was active before.
                   viewPlayManager.StrategyManager.ScreenMode = value ? ScreenMode.Width : ScreenMode.Fit;
                }
            }
        }

    }
   
}
