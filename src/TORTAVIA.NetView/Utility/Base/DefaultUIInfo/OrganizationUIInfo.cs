/*
 * Supplies the display details for organization items: a fixed type name, plus a picture and an
 * icon that are read from resources only once, when the class is first initialized, and one shared
 * edit form as the editor. The static constructor attaches to the resource service's language
 * change event. The getters only return these cached static values.
 */
using System;
using System.Drawing;
using TORTAVIA.NetView.Utility.DefaultEditor;
namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class OrganizationUIInfo : UIInfo
    {
        /// <summary>
        /// 类型名
        /// </summary>
        private static string s_TypeName = "机构";
        /// <summary>
        /// 图片
        /// </summary>
        private static Image s_Image = ICSharpCode.Core.ResourceService.GetBitmap("GongAnResourceManager.Fuzz");
        /// <summary>
        /// Icon句柄
        /// </summary>
        private static Icon s_Icon = ICSharpCode.Core.ResourceService.GetIcon("GongAnResourceManager.Fuzz");
        /// <summary>
        /// One form serves every instance, so any state it keeps carries over from one edit to the
        /// next.
        /// </summary>
        private static OrganizeEditForm org = new OrganizeEditForm();
        static OrganizationUIInfo()
        {
            // Runs once, after the static field initializers above, so the image and icon are
            // already loaded when the handler is attached.
            ICSharpCode.Core.ResourceService.LanguageChanged += ResourceService_LanguageChanged;
        }
        private static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 类型名
        /// </summary>
        public override string TypeName
        {
            get
            {
                return s_TypeName;
            }
        }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <value>图标</value>
        public override Image Image
        {
            get
            {
                return s_Image;
            }
        }

        /// <summary>
        /// 获取Icon句柄
        /// </summary>
        /// <value>句柄</value>
        public override Icon Icon
        {
            get
            {
                return s_Icon;
            }
        }

        /// <summary>
        /// 获取编辑
        /// </summary>
        /// <value>编辑</value>
        public override IEditor DefaultEditor
        {
            get
            {
                return org;
            }
        }
    }
}
