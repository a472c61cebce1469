/*
 * Asks the user to confirm, then removes the selected favorites item from the tree.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    internal class DeleteFavoriteItemCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            // The prompt is the localized question followed by the item name in angle brackets;
            // answering no leaves the item in place.
            if (MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.WhetherDelete") + " <" + this.SelectedItem.Name + ">?"))
            {
                // For a group this removes its children first.
                this.SelectedItem.Remove();
            }
        }
    }
}
