/*
 * Opens the modal FavoriteConfigForm for the Device stored in the Tag of the selected node of the
 * owning tree, and does nothing without a TreeView owner, a selection or a Device tag.
 */
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace FavoriteManager
{
    internal class AddToFavoriteCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            TreeView tree = Owner as TreeView;
            if (tree != null)
            {
                if (tree.SelectedNode != null)
                {
                    // The owner need not be the favorites tree, since any node whose Tag is a
                    // Device qualifies.
                    Device device = tree.SelectedNode.Tag as Device;
                    if (device != null)
                    {
                        FavoriteConfigForm dlg = new FavoriteConfigForm(device);
                        dlg.ShowDialog();
                    }
                }
            }
        }
    }
}
