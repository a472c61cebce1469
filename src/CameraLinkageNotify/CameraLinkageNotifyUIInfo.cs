/*
 * Supplies the camera linkage's UI: each DefaultEditor read creates a new
 * CameraLinkageNotifyEditorForm, and Image loads the icon bitmap from resources.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using System.Drawing;

namespace CameraLinkageNotify
{
	public class CameraLinkageNotifyUIInfo : LinkageUIInfo
	{
		public override ILinkageNotifyEditor DefaultEditor
		{
			get
			{
				return new CameraLinkageNotifyEditorForm();
			}
		}

		public override Image Image
		{
			get
			{
				return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Camera.Icon");
			}
		}
	}
}
