/*
 * Reads and writes a layout-lock flag through the property service on every access, so a change is
 * kept with the program settings.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 界面属性：保存在程序设置中，下次启动时仍有效
    /// </summary>
    public static class AttributeService
    {
        /// <summary>
        /// 视频窗口是否锁定布局
        /// </summary>
        public static bool LayoutLocked
        {
            // Returns false when the setting has never been stored.
            get { return PropertyService.Get<bool>("TORTAVIA.NetView.LayoutLocked", false); }
            set { PropertyService.Set<bool>("TORTAVIA.NetView.LayoutLocked", value); }
        }
    }
}
