/*
 * Returns true only when the caller is a map layer whose LayerInfo is a CameraDevice and whose
 * control's grandparent is a MapContainer; any other caller gives false.
 */
using ImageMapControl;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace FenveRix
{
	/// <summary>
	/// Description of CameraSelctedCondition.
	/// </summary>
	internal class CameraSelctedCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, ICSharpCode.Core.Condition condition)
		{
			IMapLayer map = caller as IMapLayer;
			if (map!=null&&map.LayerInfo is CameraDevice&&(map as Control).Parent!=null) {
				MapContainer m = (map as Control).Parent.Parent as MapContainer;
				if (m!=null) {
					return true;
				}
			}
			return false;
		}
	}
}
