/*
 * Chooses a tree image index for cameras whose DeviceType ID is 100200 or 100300. On first use it
 * adds that type's plain and open images to ImageListHelperEx's shared list, each with an
 * alarm-badged copy. Every other object or ID gets hasSelected back unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility
{
    public class CameraSubItemPictureSelect : IAddPictureRun
    {

        #region IAddPictureRun 成员

        public int SelectImageIndex(object o, int hasSelected)
        {
            int index = hasSelected;
            //如果不是摄像机设备则返回
            if (!(o is CameraDevice))
            {
                return index;
            }

            CameraDevice camera = o as CameraDevice;
            //如果设备类型为空则返回
            if (camera.DeviceType==null)
            {
                return index;
            }
            //根据不同的设备类型，取得该图片，并将图片添加到公共集合里面
            switch (camera.DeviceType.ID)
            {
                // The empty case falls through, so both IDs share this branch; any other ID,
                // including the 110xxx ones, reaches default and keeps hasSelected.
                case "100200":

                case "100300":
                    // The key is the runtime type's full name (Type.ToString) followed by the ID.
                    // The open key puts "Open" between them, and badged copies append "Alarm".
                    string keyCameraDevice = o.GetType() + camera.DeviceType.ID;
                    Image image1 = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.Camera_" + camera.DeviceType.ID);
                    string keyCameraDeviceOpen = o.GetType() + "Open" + camera.DeviceType.ID;
                    Image image2 = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.Camera_" + camera.DeviceType.ID + "_Open");
                    Image deviceAlarmImage = (Image)ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.Device.Alarm");
                    // Each pair is added only once, guarded by its plain key, so repeated calls
                    // reuse the entries; the resource bitmaps are still fetched on every call.
                    if (!ImageListHelperEx.ImageList16X16.Images.Keys.Contains(keyCameraDevice))
                    {
                        ImageListHelperEx.ImageList16X16.Images.Add(keyCameraDevice, image1);
                        ImageListHelperEx.ImageList16X16.Images.Add(keyCameraDevice + "Alarm", ImageService2.BuildImage(image1, deviceAlarmImage, ContentAlignment.BottomRight));
                    }
                    if (!ImageListHelperEx.ImageList16X16.Images.Keys.Contains(keyCameraDeviceOpen))
                    {
                        ImageListHelperEx.ImageList16X16.Images.Add(keyCameraDeviceOpen, image2);
                        ImageListHelperEx.ImageList16X16.Images.Add(keyCameraDeviceOpen + "Alarm", ImageService2.BuildImage(image2, deviceAlarmImage, ContentAlignment.BottomRight));
                    }

                    //根据条件选择图片的位置
                    if (camera.IsPlaying)
                    {
                        // There are four outcomes, playing or not by alarms or none, and each
                        // selects one of the four keys added above.
                        if (camera.Alarms.Count > 0)
                        {
                            index = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf(keyCameraDeviceOpen + "Alarm");
                        }
                        else
                        {
                            index = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf(keyCameraDeviceOpen);
                        }
                    }
                    else
                    {
                        if (camera.Alarms.Count > 0)
                        {
                            index = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf(keyCameraDevice + "Alarm");
                        }
                        else
                        {
                            index = ImageListHelperEx.ImageList16X16.Images.Keys.IndexOf(keyCameraDevice);
                        }
                    }
                    break;
                default:

                    break;
            }

           //返回相应的图片位置
            return index;
        }

        #endregion
    }
}
