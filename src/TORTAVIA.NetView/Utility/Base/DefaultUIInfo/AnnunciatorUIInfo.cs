/*
 * Describes annunciator items to the UI. Image, icon and localized type name are read from
 * ResourceService on every access, and one edit form, created when the type initializes, is the
 * default editor for all instances.
 */
namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
	/// <summary>
	/// Annunciator UI 信息
	/// </summary>
	internal class AnnunciatorUIInfo : UIInfo
	{
		#region UIInfo成员
		private static Utility.DefaultEditor.AnnunciatorEditForm aef = new Utility.DefaultEditor.AnnunciatorEditForm();

		public override System.Drawing.Image Image
		{
			get{	return ICSharpCode.Core.ResourceService.GetBitmap("TORTAVIA.NetView.Annunciator");	}
		}

		public override System.Drawing.Icon Icon
		{
			get{	return ICSharpCode.Core.ResourceService.GetIcon("TORTAVIA.NetView.Annunciator");	}
		}

		public override string TypeName
		{
			get{return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Annuncitor.Name");}
		}

		public override Utility.DefaultEditor.IEditor DefaultEditor
		{
			get{	return aef;	}
		}
		#endregion
	}
}
