/*
 * Checkable menu item whose check state reads and writes ShowPicInPic on the ViewPlay that the
 * menu was opened for.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    ///  开启短时间回看命令
    /// </summary>
    internal class EnableShortFileBackCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            base.Run();
        }

        public override bool IsChecked
        {
            get
            {
                // Owner must be a MenuCheckBox. When its Caller is not a ViewPlay, the item reads
                // as unchecked.
                ViewPlay playerEx = (Owner as MenuCheckBox).Caller as ViewPlay;
                return playerEx != null && playerEx.ShowPicInPic;
            }
            set
            {
                ViewPlay playerEx = (Owner as MenuCheckBox).Caller as ViewPlay;
                // Setting the value has no effect when the caller is not a ViewPlay.
                if (playerEx != null)
                {
                    playerEx.ShowPicInPic = value;
                }
            }
        }
    }
}
