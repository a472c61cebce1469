/*
 * Collects the cameras linked directly in the selected favorites group and hands them to
 * PatrolHelper to start a patrol.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using SixteenVideo;

namespace FavoriteManager
{
    class PatrolCamerasCommand : FavoriteTreeViewCommand
    {
        protected override void InternalRun()
        {
            if (SelectedItem is FavoriteGroup)
            {
                FavoriteGroup group = SelectedItem as FavoriteGroup;
                List<CameraDevice> cameras = new List<CameraDevice>();
                // Only direct children count, in item order, so cameras inside subgroups are left
                // out.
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
                // When the group has no camera links, no patrol starts.
                if (cameras.Count > 0)
                {
                    PatrolHelper.Instance.StartPatrol(cameras);
                }
            }
        }
    }
}
