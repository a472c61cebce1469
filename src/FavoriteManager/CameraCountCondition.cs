/*
 * Decides whether the owning tree's selected node is a favorites group holding at least one direct
 * camera link, which lets camera menu items depend on it.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace FavoriteManager
{
    public class CameraCountCondition : IConditionEvaluator
    {
        /// <summary>
        /// Returns false for a non-TreeView caller, an empty selection or a non-group tag; the
        /// condition argument is not read.
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            if (caller != null && caller is TreeView)
            {
                TreeView tree = caller as TreeView;
                if (tree.SelectedNode != null)
                {
                    FavoriteGroup group = tree.SelectedNode.Tag as FavoriteGroup;
                    if (group != null)
                    {
                        List<CameraDevice> cameras = new List<CameraDevice>();
                        // Scans the same way as the browse and patrol commands, direct children
                        // only, so a group whose cameras all sit in subgroups evaluates false.
                        foreach (FavoriteBaseItem item in group.Items)
                        {
                            if (item is FavoriteLinkItem && (item as FavoriteLinkItem).Device is CameraDevice)
                            {
                                CameraDevice camera = (item as FavoriteLinkItem).Device as CameraDevice;
                                if (camera != null)
                                {
                                    cameras.Add(camera);
                                }
                            }
                        }
                        // The list is built only to be counted; one camera link is enough to
                        // return true.
                        if (cameras.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
