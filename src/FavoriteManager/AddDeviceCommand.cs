/*
 * Opens the modal AddFavoriteLinkItemForm for the favorites group selected in the owning tree, and
 * does nothing when the selected node is not a group.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    /// <summary>
    /// 添加收藏节点的操作
    /// </summary>
    internal class AddDeviceCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            FavoriteGroup group =  SelectedItem as FavoriteGroup;
            if (group != null)
            {
                AddFavoriteLinkItemForm dlg = new AddFavoriteLinkItemForm(group);
                dlg.ShowDialog();
            }
        }
    }
}
