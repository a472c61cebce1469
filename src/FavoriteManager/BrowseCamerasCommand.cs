/*
 * Collects the cameras linked directly in the selected favorites group and starts a paged browse
 * of them, titled with the group name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using SixteenVideo;

namespace FavoriteManager
{
    class BrowseCamerasCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            if (SelectedItem is FavoriteGroup)
            {
                FavoriteGroup group = SelectedItem as FavoriteGroup;
                List<CameraDevice> cameras = new List<CameraDevice>();
                // Only direct children are scanned, so cameras inside nested subgroups are not
                // included; list order follows the group's item order.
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
                // A group with no camera links starts no browse at all.
                if (cameras.Count > 0)
                {
                    BrowseInPages.Instance.StartBrowse(cameras, group.Name);
                }
            }
        }
    }
}
