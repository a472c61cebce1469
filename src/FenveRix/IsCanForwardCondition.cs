/*
 * Exposes MapContainer.CanForwardOffice as a condition, finding the container either as the caller
 * itself or as the grandparent of a calling control.
 */
using ImageMapControl;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace FenveRix
{
    /// <summary>
    /// Description of IsCanForwardCondition.
    /// </summary>
    internal class IsCanForwardCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            MapContainer map = caller as MapContainer;
            if (map == null)
            {
                Control c = caller as Control;
                if (c != null && c.Parent != null)
                {
                    map = c.Parent.Parent as MapContainer;
                }
            }
            if (map != null)
            {
                return map.CanForwardOffice;
            }
            // Callers that lead to no container always read as false, so forwarding counts as
            // unavailable.
            return false;
        }
    }
}
