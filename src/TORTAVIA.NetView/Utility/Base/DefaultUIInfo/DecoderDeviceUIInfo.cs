/*
 * Describes how a decoder device is shown: a localized type name, an image and an icon under one
 * resource key, and a shared DecoderDeviceEditForm as its default editor. The name is cached in a
 * static field and refreshed by the language-change handler. The image and icon are not cached;
 * they are looked up from ResourceService each time their getters run.
 */
using System.Drawing;
using TORTAVIA.NetView.Utility.DefaultEditor;
using ICSharpCode.Core;
using System;
namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    /// <summary>
    /// 定义解码器设备UI信息类
    /// </summary>
    public class DecoderDeviceUIInfo:UIInfo
    {
        /// <summary>
        /// 设备缺省名称
        /// </summary>
        private static string s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DecoderDevice.Name");
        /// <summary>
        /// 定义编辑器对象
        /// </summary>
        private static DecoderDeviceEditForm edef = new DecoderDeviceEditForm();

        static DecoderDeviceUIInfo()
        {
            // Runs once for the type, after the field initializers, so the handler is attached a
            // single time.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DecoderDeviceUIInfo()
        {
        }

        static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DecoderDevice.Name");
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

                // Unlike the name, this is not cached: every read does a fresh resource lookup.
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.DecoderDevice");
            }
        }
        /// <summary>
        /// 获得类型的Icon
        /// </summary>
        public override Icon Icon
        {
            get { return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.DecoderDevice"); }
        }
        /// <summary>
        /// 获得默认的窗口编辑器
        /// </summary>
        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            // Returns the same static form instance for every DecoderDeviceUIInfo.
            get { return edef; }
        }
    }
}
