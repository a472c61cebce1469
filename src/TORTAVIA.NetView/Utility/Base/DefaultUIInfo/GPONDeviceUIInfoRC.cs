/*
 * Supplies the display name, 16x16 bitmap, icon and default editor that the UI uses for two item
 * kinds, through UIInfo property overrides. PlatformUserUIInfo loads these once into static fields
 * and refreshes only the name when the language changes. DODeviceUIInfo instead asks
 * ResourceService on every property read.
 */
using System;
using SystemAlias = System;
using System.Drawing;
using System.Drawing.Design;

using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.DefaultEditor;

using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	public class PlatformUserUIInfo : UIInfo
	{
		static string s_TypeName;
		static System.Drawing.Image s_Image;
		static Icon s_Icon;
		static PlatformUserEditForm puef;
		
		/// <summary>
		/// Runs once before first use, so every instance shares these cached resources and one edit
		/// form.
		/// </summary>
		static PlatformUserUIInfo()
		{
			s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.Name");
			
			s_Image = ResourceService.GetBitmap(
                "Icons.16x16.TORTAVIA.Device.PlatformUser");
            s_Icon = ResourceService.GetIcon(
                "Icons.16x16.TORTAVIA.Device.PlatformUser");

			puef = new PlatformUserEditForm();	
			
			ResourceService.LanguageChanged += new System.EventHandler(ResourceService_LanguageChanged);
		}
		
		/// <summary>
		/// Image and icon are not reloaded here, so they keep the values loaded at startup.
		/// </summary>
		private static void ResourceService_LanguageChanged(object sender, System.EventArgs e)
		{
			s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.Name");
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
		
		public override Icon Icon
        {
            get { return s_Icon; }
        }

        public override IEditor DefaultEditor
        {
            // Each instance returns the same form object.
            get { return puef; }
        }
	}

	public class DODeviceUIInfo : UIInfo
	{
		/// <summary>
		/// Looked up on each read, so a language change shows without any handler.
		/// </summary>
		public override string TypeName
		{
			get
			{
				return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DODevice.Name");
			}
		}

		public override System.Drawing.Image Image
		{
			get
			{
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.DODevice");
			}
		}
		
		public override Icon Icon
        {
            get { return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.DODevice"); }
        }

        public override IEditor DefaultEditor
        {
            get { return ddef; }
        }
		private static DODeviceEditForm ddef=new DODeviceEditForm();
	}
}
