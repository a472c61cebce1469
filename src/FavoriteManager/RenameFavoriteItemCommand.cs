/*
 * Starts in-place label editing of the selected tree node.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FavoriteManager
{
    internal class RenameFavoriteItemCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            this.SelectedNode.BeginEdit();
        }
    }
}
