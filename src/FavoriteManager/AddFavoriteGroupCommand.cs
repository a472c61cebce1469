/*
 * Asks the user for a name and adds a new subgroup under the favorites group selected in the
 * owning tree.
 */
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    internal class AddFavoriteGroupCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            FavoriteGroup parentGroup = SelectedItem as FavoriteGroup;
            if (parentGroup != null)
            {
                // The three localized strings fill the input box; the last one is passed in the
                // position of its initial text.
                string name = MessageService.ShowInputBox(
                    ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.NewFavorite"),
                    ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.Name"),
                    ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.NewFavorites"));
                // An empty result, such as an empty entry, leaves the tree unchanged.
                if (!string.IsNullOrEmpty(name))
                {
                    parentGroup.AddFavoriteGroup(name);
                }
            }
        }
    }
}
