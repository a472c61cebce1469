/*
 * Compares the MapContainer's Editable state with the condition's "flag" property, taking the
 * container either from the caller itself or from the grandparent of a calling control.
 */
using ImageMapControl;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FenveRix
{
	/// <summary>
	/// Description of EditableCondition.
	/// </summary>
	internal class EditableCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, ICSharpCode.Core.Condition condition)
		{
			MapContainer map = null;
			if (caller is MapContainer) {
				map = caller as MapContainer;
				if (map != null) {
					// If the "flag" property is missing it defaults to false, so the condition
					// then holds only while the map is not editable.
					bool flag = condition.Properties.Get("flag", false);
					return map.Editable == flag;
				}
			} else {
				Control c = caller as Control;
				if (c!=null&&c.Parent!=null&&c.Parent.Parent!=null) {
					map = c.Parent.Parent as MapContainer;
					if (map != null) {
						bool flag = condition.Properties.Get("flag", false);
						return map.Editable == flag;
					}	
				}
			}
			return false;
		}
	}
}
