/*
 * Supplies the CameraDevice type's display name, 16x16 image, icon, editor form and a keyed set of
 * device-type images. All of these are loaded once in the static constructor and shared by every
 * instance. Only the type name is reloaded when the UI language changes. The keys in Images are
 * device-type IDs, or "CameraOpen" followed by an ID.
 */
using System;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	/// <summary>
	/// Summary description for CameraDeviceUIInfo.
	/// </summary>
	public class CameraDeviceUIInfo : UIInfo
	{
		#region 名称本地化后可以变化的属性

		private static string s_TypeName;
		private static System.Drawing.Image s_Image;
		private static System.Windows.Forms.ImageList.ImageCollection s_Images;
		private static System.Drawing.Icon s_Icon;
		/// <summary>
		/// One editor form shared by all instances and returned by DefaultEditor.
		/// </summary>
		private static Utility.DefaultEditor.CameraDeviceEditForm cdef;
		static CameraDeviceUIInfo()
		{			
			s_TypeName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.CameraDevice.Name");
			s_Image = ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice");
			s_Images = null;
			s_Icon = ICSharpCode.Core.ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.CameraDevice");
			cdef = new Utility.DefaultEditor.CameraDeviceEditForm();

			// Only s_TypeName follows language changes; the image, icon and Images stay as first
			// loaded.
			ICSharpCode.Core.ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);

			// The ImageList exists only to supply a 16x16, 32-bit collection, which s_Images
			// keeps.
			System.Windows.Forms.ImageList tmpImageList = new System.Windows.Forms.ImageList();
			tmpImageList.ImageSize = new System.Drawing.Size(16, 16);
			tmpImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			s_Images = tmpImageList.Images;

			// If ImageListHelper reads this collection for a type, it puts that type's GUID in
			// front of each key, which is how a camera's DeviceType ID can select its image there.
			try
			{
                // 从资源文件中取得图片
				s_Images.Add("100100",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice"));
				s_Images.Add("100200",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice100200"));
				s_Images.Add("100300",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice100300"));
				s_Images.Add("110100",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice110100"));
				// 110200 and 110300 reuse the 100200 and 100300 resources, while 110100 has its
				// own; the open variants below follow the same pattern.
				s_Images.Add("110200",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice100200"));
				s_Images.Add("110300",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDevice100300"));
				s_Images.Add("CameraOpen100100",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.CameraDeviceOpen"));
				s_Images.Add("CameraOpen100200",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDeviceOpen100200"));
				s_Images.Add("CameraOpen100300",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDeviceOpen100300"));
				s_Images.Add("CameraOpen110100",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDeviceOpen110100"));
				s_Images.Add("CameraOpen110200",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDeviceOpen100200"));
				s_Images.Add("CameraOpen110300",(System.Drawing.Image)ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.CameraDeviceOpen100300"));
			}
			catch(Exception ex)
			{
				// A failed load is logged. Entries added before the failure stay, and the later
				// ones are skipped.
				ICSharpCode.Core.LoggingService.Error(ex);
			}
		}	

		private static void ResourceService_LanguageChanged(object sender, EventArgs e)
		{
			s_TypeName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.CameraDevice.Name");
		}

		public override string TypeName
		{
			get
			{
				return s_TypeName;
			}
		}

		public override System.Drawing.Image Image
		{
			get
			{
				return s_Image;
			}
		}

		public override System.Windows.Forms.ImageList.ImageCollection Images
		{
			get
			{
				return s_Images;				
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return s_Icon;
			}
		}

        public override Utility.DefaultEditor.IEditor DefaultEditor
		{
			get
			{
				return cdef;
			}
		}
		#endregion
	}
}
