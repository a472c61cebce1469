/*
 * Plays every selected camera of a MapContainer in the video view. It finds the container (the
 * owner, or the owner's grandparent), creates the shared VideoViewContent window if it has none
 * yet, brings that window forward, deactivates the first work-area control, and then calls
 * PlayCamera for each CameraDevice in SelectControl.
 */
using TORTAVIA.NetView.AddIn;
using ImageMapControl;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using SixteenVideo;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace FenveRix
{
	/// <summary>
	/// Description of PlayAllVideoCommand.
	/// </summary>
	internal class PlayAllVideoCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			
			MapContainer mp = this.Owner as MapContainer;
			if (mp==null) {
				Control c = Owner as Control;
				if (c!=null&&c.Parent!=null) {
					mp = c.Parent.Parent as MapContainer;
				}
			}
			if (mp!=null) {
				// 首先切换到视频界面
				if ((VideoViewContent.Instance).WorkbenchWindow==null) {
					(new ShowVideoViewContentCommand()).Run();
				}
				(VideoViewContent.Instance).WorkbenchWindow.SelectWindow();
				ViewControl control = (VideoViewContent.Instance).Control as ViewControl;
				if (control.WorkArea.WorkAreaControls.Count>0) {
					control.WorkArea.WorkAreaControls[0].IsActive=false;
				}
				// Items in the selection that are not cameras are skipped.
				foreach (SubItem item in mp.SelectControl) {
					if (item is CameraDevice) {
						CameraDevice cd = item as CameraDevice;
						control.PlayCamera(cd);
					}
				}
				
			}
			
		}
	}
}
