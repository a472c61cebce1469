/*
 * Returns true when the MapContainer, found as the caller or as a calling control's grandparent,
 * sits somewhere inside a ViewControl. It walks up the parent chain until it meets a ViewControl
 * or runs out of parents.
 */
using ImageMapControl;
using SixteenVideo;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace FenveRix
{
    /// <summary>
    /// Description of IsVideoViewCondition.
    /// </summary>
    internal class IsVideoViewCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            MapContainer container = caller as MapContainer;
            if (container == null)
            {
                Control c = caller as Control;
                if (c != null && c.Parent != null)
                {
                    container = c.Parent.Parent as MapContainer;
                }
            }
            if (container != null && container.Parent != null)
            {
                // The walk starts at the container's parent, not the container itself, and stops
                // at the top-level control whose Parent is null; reaching that point without a
                // ViewControl gives false.
                Control c = container.Parent;
                while (c != null)
                {
                    if (c is ViewControl)
                    {
                        return true;
                    }
                    else
                    {
                        c = c.Parent;
                    }
                }
                return false;
            }
            return false;
        }
    }
}
