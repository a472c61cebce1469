/*
 * Supplies the display name, title image, icon and default editor used to present a CommonCustomer
 * item through the UIInfo contract. All four values live in static fields filled when the type is
 * first used, so every instance returns the same objects, including one shared
 * CommonCustomerEditForm. The static constructor hooks the language-change event, but only the
 * type name is reloaded there; the image and icon keep what was loaded first.
 */
using TORTAVIA.NetView.Utility.DefaultEditor;
using ICSharpCode.Core;
using System.Drawing;
using TORTAVIA.NetView.UI.Base.DefaultEditor;
using System;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 定义CommonCustomer UI信息类
    /// </summary>
    public class CommonCustomerUIInfo : UIInfo
    {
        /// <summary>
        /// 设备缺省名称
        /// </summary>
        private static string s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.CommonCustomer");

        /// <summary>
        /// 定义CommonCustomer的标题图片
        /// </summary>
        private static Image s_Image = ResourceService.GetBitmap("TORTAVIA.NetView.CustomManager.CommonUser");

        /// <summary>
        /// 定义CommonCustomer的Icon
        /// </summary>
        private static Icon s_Icon = ResourceService.GetIcon("TORTAVIA.NetView.CustomManager.CommonUser");
        /// <summary>
        /// 定义CommonCustomer默认编辑器
        /// </summary>
        private static CommonCustomerEditForm eaef =new CommonCustomerEditForm();

        static CommonCustomerUIInfo()
        {
            // A static constructor runs once per type, after the static field initializers above,
            // so this handler is attached only once however many instances are created.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public CommonCustomerUIInfo()
        {
        }

        static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // Re-reads the name under the same resource key so TypeName follows the newly selected
            // language.
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.CommonCustomer");
        }
        /// <summary>
        /// 获得类型名称
        /// </summary>
        public override string TypeName
        {
            get
            {
                return s_TypeName;
            }
        }

        /// <summary>
        /// 获得类型标题图片
        /// </summary>
        public override Image Image
        {
            get
            {
                return s_Image;
            }
        }
        /// <summary>
        /// 获得类型的Icon
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return s_Icon;
            }
        }
        /// <summary>
        /// 获得默认的窗口编辑器
        /// </summary>
        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            // Hands back the single form built at type initialization, not a new editor per call,
            // so callers share its state.
            get { return eaef; }
        }

    }
}
