/*
 * Opens SetShortPlayBackForm as a modal dialog owned by the nearest Form above the owning control.
 */
using ICSharpCode.Core;
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 设置短时间回看时间命令
    /// </summary>
    internal class SetShortFileBackTimeCommand : AbstractCheckableMenuCommand
    {
        public override void Run()
        {
            Control parent = this.Owner as Control;

            // Walks up the parent chain until a Form is found. If none is found, parent ends up
            // null and the dialog opens without an owner.
            while (parent != null)
            {
                if (parent is Form)
                {
                    break;
                }
                parent = parent.Parent;
            }

            try
            {
                SetShortPlayBackForm timeSetForm = new SetShortPlayBackForm();
                timeSetForm.ShowDialog(parent as Form);
            }
            catch (Exception ex)
            {
                // Errors from creating or showing the form are logged, not shown.
                LoggingService.Error(ex.ToString());
            }
        }
    }
}
