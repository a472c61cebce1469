/*
 * Returns MapContainer.IsRectangleSelected for the container two levels above the calling control,
 * and false when the caller is not a control placed like that.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace FenveRix
{
    /// <summary>
    /// Description of RectangleSelectCondition.
    /// </summary>
    internal class RectangleSelectCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            Control c = caller as Control;
            if (c != null && c.Parent != null)
            {
                MapContainer map = c.Parent.Parent as MapContainer;
                if (map != null)
                {
                    bool flag = map.IsRectangleSelected;
                    return flag;
                }
            }
            return false;
        }
    }
}
