/*
 * Finds the MapContainer two levels above the calling control and returns true as soon as its
 * SelectControl collection yields a CameraDevice; an empty selection or a selection without
 * cameras gives false.
 */
using ImageMapControl;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;

namespace FenveRix
{
	/// <summary>
	/// Description of CamerasSelectedCondition.
	/// </summary>
	internal class CamerasSelectedCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, ICSharpCode.Core.Condition condition)
		{
			Control c = caller as Control;
			if (c != null && c.Parent != null) {
				MapContainer map = c.Parent.Parent as MapContainer;
				if (map!=null&&map.SelectControl.Count>0) {
					foreach (SubItem item in map.SelectControl) {
						if (item is CameraDevice) {
							return true;
						}
					}
					
				}
			}
			return false;
		}
	}
}
