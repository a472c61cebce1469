/*
 * Base class for commands that act on the whole grid. Manager resolves the ViewPlayManager as the
 * owning control's Parent.Parent.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 全屏浏览菜单
    /// </summary>
    abstract class SixteenVideoMenuCommand : CatchedExceptionCommand
    {
        internal ViewPlayManager Manager
        {
            get
            {
                Control control = Owner as Control;
                // Returns null when the grandparent is not a ViewPlayManager; a null or
                // non-Control owner throws.
                return control.Parent.Parent as ViewPlayManager;
            }
        }
    }
}
