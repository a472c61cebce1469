/*
 * Supplies the encoder device's display data to the UIInfo framework: a localized type name, a
 * 16x16 image and icon from ResourceService, and a default editor. The name and the editor are
 * static fields that the static constructor fills before any instance is used. A LanguageChanged
 * handler reloads the name, so later TypeName reads follow the active language.
 */
using System;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	/// <summary>
	/// EncoderDeviceUIInfo 编码器设备编辑器界面信息
	/// </summary>
	public class EncoderDeviceUIInfo : UIInfo
	{
		//重写基类Icon和DefaultEditor属性
        private static string s_TypeName;
        /// <summary>
        /// 设备类型名称
        /// </summary>
        public override string TypeName
        {
            get
            {
                return s_TypeName;
            }
        }

        /// <summary>
		/// 编码器设备图标
		/// </summary>
		public override System.Drawing.Image Image
		{
			get
			{
				// The bitmap is looked up on every get, using the same resource key as Icon, so
				// nothing is cached in this class.
				return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.EncoderDevice");
			}
		}
		
		/// <summary>
		/// 编码器设备图标
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get
			{
				return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.EncoderDevice");
			}
		}
		
		/// <summary>
		/// One form is created for the whole type, so every instance's DefaultEditor returns the
		/// same object.
		/// </summary>
		private static EncoderDeviceEditForm edef;
		//编码器默认属性编辑器
        /// <summary>
        /// 编码器默认属性编辑器
        /// </summary>
		public override IEditor DefaultEditor  
		{
			get
			{
				return edef;
			}
		}

        static EncoderDeviceUIInfo()
        {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.Name");
            edef = new EncoderDeviceEditForm();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        private static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.EncoderDevice.Name");
        }
	}
}
