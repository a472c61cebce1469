/*
 * Holds a device picture as a fixed name and image pair supplied to the constructor and exposed
 * through IDevicePicture. The constructor's imageName becomes DeviceType, and neither value is
 * checked for null or changed afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.Utility
{
    /// <summary>
    /// 缺省设备图片
    /// </summary>
    public class DefaultDevicePicture : IDevicePicture
    {
        private string m_DeviceType;
        private Image m_DeviceImage;

        public DefaultDevicePicture(string imageName, Image image)
        {
            m_DeviceType = imageName;
            m_DeviceImage = image;
        }
        #region IDevicePicture 成员

        public string DeviceType
        {
            get { return m_DeviceType; }
        }

        public Image DeviceImage
        {
            get { return m_DeviceImage; }
        }

        #endregion
    }
}
