/*
 * Describes how a Popedom item is shown to code inside its own assembly: a type name, title image,
 * icon and a default PopedomEditForm, all held in static fields filled once when the type is first
 * used. There is no language-change handler, so TypeName keeps the string looked up at
 * initialization even if the language changes later. Every instance returns the same image, icon
 * and editor objects.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.DefaultEditor;
namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 定义辖区UI信息类
    /// </summary>
    internal class PopedomUIInfo : UIInfo
    {
        /// <summary>
        /// 设备缺省名称
        /// </summary>
        private static string s_TypeName = ResourceService.GetString("辖区");

        /// <summary>
        /// 定义辖区的标题图片
        /// </summary>
        private static Image s_Image = ResourceService.GetBitmap("GongAnResourceManager.Popedom");

        /// <summary>
        /// 定义辖区的Icon
        /// </summary>
        private static Icon s_Icon = ResourceService.GetIcon("GongAnResourceManager.Popedom");
        /// <summary>
        /// 定义辖区默认编辑器
        /// </summary>
        private static PopedomEditForm popedom = new PopedomEditForm();
        /// <summary>
        /// 构造函数
        /// </summary>
        public PopedomUIInfo()
        {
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
            get
            {
                // Returns the shared editor form created with the type's static fields, not a new
                // one per call.
                return popedom;
            }
        }
    }

}
