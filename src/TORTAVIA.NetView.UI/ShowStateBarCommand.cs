/*
 * Checkable menu item bound to the IsShowStateBar flag of the player that the menu was opened for.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    ///  显示状态条命令
    /// </summary>
    class ShowStateBarCommand : AbstractCheckableMenuCommand
    {
        public override bool IsChecked
        {
            get
            {
                IPlay currentPlay = (Owner as MenuCheckBox).Caller as IPlay;
                return currentPlay.IsShowStateBar;
            }
            set 
            {
                // The value is written to the caller's parent when that parent is an IPlay,
                // otherwise to the caller itself. The getter always reads the caller.
                base.IsChecked = value;
                ((((Owner as MenuCheckBox).Caller as Control).Parent as IPlay) ?? ((Owner as MenuCheckBox).Caller as IPlay)).IsShowStateBar = value;

            }
        }
    }
}
