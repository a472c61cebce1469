/*
 * Adds nodes under an office node in the tree list: one node per encoder, and under each encoder
 * its sub-devices of type T. Each node's Tag holds its entity, and its icon is chosen by the
 * entity's type.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;

namespace DILinkageNotify
{
    public static partial class TreeListViewOperation
    {
        /// <summary>
        /// 在局站结点下加入该局站的编码器，每个编码器下加入它的T类子设备；没有T类子设备的编码器不加入。
        /// </summary>
        public static void FillDeviceNodeWithSpecialDevice<T>(TreeListViewItem tlvi) where T : Device
        {
            // Nodes that are not offices are left unchanged.
            Office office = tlvi.Tag as Office;
            if (office == null)
            {
                return;
            }
            foreach (EncoderDevice encoder in office.Items.GetItems<EncoderDevice>())
            {
                IDNameCollection<T> devices = encoder.GetSubDevices<T>();
                // The encoder is skipped before its node is created, so the tree never shows an
                // encoder with no children.
                if (devices.Count == 0)
                {
                    continue;
                }
                TreeListViewItem encoderItem = tlvi.Items.Add(encoder.Name);
                encoderItem.Tag = encoder;
                encoderItem.ImageIndex = ImageListHelper.GetImageIndex16X16(typeof(EncoderDevice));
                foreach (T device in devices)
                {
                    TreeListViewItem item = encoderItem.Items.Add(device.Name);
                    item.Tag = device;
                    // The icon comes from the device's runtime type rather than T, so a subclass
                    // gets its own icon.
                    item.ImageIndex = ImageListHelper.GetImageIndex16X16(device.GetType());
                }
            }
        }
    }
}
