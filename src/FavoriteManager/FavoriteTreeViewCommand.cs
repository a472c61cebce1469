/*
 * Base for the favorites tree menu commands, giving them typed access to the owning TreeView's
 * selected node and the favorites item in its Tag.
 */
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;

namespace FavoriteManager
{
    /// <summary>
    /// 所有菜单操作对象的基类，强类型的获取TreeView菜单操作的引用
    /// </summary>
    internal abstract class FavoriteTreeViewCommand : CatchedExceptionCommand
    {
        protected FavoriteBaseItem SelectedItem
        {
            get
            {
                TreeView tree = this.Owner as TreeView;

                if (tree != null)
                {
                    // Yields null when the node's Tag is not a FavoriteBaseItem.
                    return tree.SelectedNode.Tag as FavoriteBaseItem;
                }

                // Thrown whenever the owner is not a TreeView.
                throw new TORTAVIAException("FavoriteBaseItem不能为空");
            }
        }

        protected TreeNode SelectedNode
        {
            get
            {
                TreeView tree = this.Owner as TreeView;

                if (tree != null)
                {
                    return tree.SelectedNode;
                }

                throw new TORTAVIAException("TreeNode不能为空");
            }
        }
    }
}
