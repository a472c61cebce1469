/*
 * Supplies the display image, icon, type name and property editor for the annunciator receiver
 * device type. The image, icon and editor form are static field initializers, created once and
 * shared by all instances. TypeName instead queries the resource service on every read, so it
 * follows the current language without needing a change handler.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 设备类型：声光单元图标显示信息
    /// </summary>
    class AnnunciatorReceiverUIInfo : UIInfo
    {
        #region 数据
        /// <summary>
        /// Image and icon are read from the same resource key, once as a bitmap and once as an
        /// icon.
        /// </summary>
        private static Image s_Image = ResourceService.GetBitmap("TORTAVIA.NetView.AnnunciatorReceiver");
        private static Icon s_Icon = ResourceService.GetIcon("TORTAVIA.NetView.AnnunciatorReceiver");
        /// <summary>
        /// 此设备类型的属性编辑窗口
        /// </summary>
        private static AnnunciatorReceiverEditForm aef = new AnnunciatorReceiverEditForm();
        #endregion

        #region DefaUIInfoInterface 成员

        /// <summary>
        /// 获取设备类型的缺省图片，该图片在设备类型中的一个显示示例。
        /// </summary>
        public override Image Image
        {
            get { return s_Image; }
        }

        /// <summary>
        /// 获取:设备的缺省图标
        /// </summary>
        public override Icon Icon
        {
            get { return s_Icon; }
        }

        /// <summary>
        /// 获取:设备类型
        /// </summary>
        public override string TypeName
        {
            // Looked up on each read rather than cached, trading a resource query per call for
            // always matching the active language.
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AnnunciatorReceiver.Name"); }
        }

        /// <summary>
        /// 获取设备的缺省属性设置窗体
        /// </summary>
        public override IEditor DefaultEditor
        {
            // Returns the single shared editor form, so all annunciator receiver devices use the
            // same window instance.
            get { return aef; }
        }

        #endregion
    }
}
