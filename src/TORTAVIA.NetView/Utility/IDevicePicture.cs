/*
 * Contracts for device images: a keyed image for an image list, and a hook that can replace an
 * object's chosen icon index.
 */
using System.Drawing;

namespace TORTAVIA.NetView.Utility
{
    /// <summary>
    /// 设备图片：图片列表中的键名与图片。
    /// </summary>
    public interface IDevicePicture
    {
        string DeviceType { get; }

        Image DeviceImage { get; }
    }

    /// <summary>
    /// 按对象选择图标序号；不处理的对象原样返回已选的序号。
    /// </summary>
    public interface IAddPictureRun
    {
        int SelectImageIndex(object o, int hasSelected);
    }
}
