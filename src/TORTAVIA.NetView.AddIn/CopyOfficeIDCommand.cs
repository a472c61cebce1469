/*
 * Copies the ID of the BaseItem tagged on the owning TreeView's selected node to the clipboard.
 * Any exception is shown to the user as an error message and does not propagate.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class CopyOfficeIDCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                System.Windows.Forms.TreeView tv = this.Owner as System.Windows.Forms.TreeView;
                if (tv != null)
                {
                    if (tv.SelectedNode != null)
                    {
                        // If nothing is selected, or the selected node's Tag is not a BaseItem,
                        // nothing is copied.
                        BaseItem item = tv.SelectedNode.Tag as BaseItem;
                        if (item != null)
                        {
                            ClipboardWrapper.SetText(item.ID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }
    }
}
