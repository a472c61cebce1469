/*
 * Shows or hides the device tree as a checkable toolbar command, keeping a MapContainer and its
 * nearest enclosing ViewControl in step. The container comes from the Caller of the owning
 * ToolBarCheckBoxEr. The getter prefers the ViewControl's IsShowDeviceTree, then the container's
 * IsDeviceTreeVisable, then the base checked state; the setter writes the value to both the
 * container and the ViewControl.
 */
using TORTAVIA.NetView.AddIn;
using SixteenVideo;
using System.Windows.Forms;
using ImageMapControl;
using ICSharpCode.Core;

namespace FenveRix
{
	/// <summary>
	/// Description of TreeVisableCommand.
	/// </summary>
	internal class TreeVisableCommand : AbstractCheckableMenuCommand
	{
		public override bool IsChecked
		{
			get {
				bool flag = base.IsChecked;
				ToolBarCheckBoxEr er = this.Owner as ToolBarCheckBoxEr;
				if (er!=null) {
					MapContainer container = er.Caller as MapContainer;
					if (container != null) {
						flag = container.IsDeviceTreeVisable;
					}
					if (container!=null&&container.Parent!=null) {
						Control c = container.Parent;
						// Walks up from the container's parent; afterwards c is the nearest
						// ViewControl, or null if the top of the chain was reached without finding
						// one.
						while (c != null) {
							if (c is ViewControl) {
								break;
							} else {
								c = c.Parent;
							}
						}
						if (c != null) {
							flag = (c as ViewControl).IsShowDeviceTree;
						}
					}
				}
				return flag;
			}
			set {
				ToolBarCheckBoxEr er = this.Owner as ToolBarCheckBoxEr;
				if (er != null) {
					MapContainer container = er.Caller as MapContainer;
					if (container != null) {
						container.IsDeviceTreeVisable = value;
					}
					if (container!=null&&container.Parent!=null) {
						// The same upward walk as in the getter, so reads and writes always use
						// the same ViewControl.
						Control c = container.Parent;
						while (c != null) {
							if (c is ViewControl) {
								break;
							} else {
								c = c.Parent;
							}
						}
						if (c!=null) {
							(c as ViewControl).IsShowDeviceTree = value;
						}
					}
				}
			}
		}
	}
}
