/*
 * True only when the calling control has been created and the shared configure control's current
 * wall is not marked IsNew. The caller must be a Control.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace VideoWallConfigure
{
    class IsEffectiveWall : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            if (!(caller as Control).Created)
            {
                return false;
            }
            return !VideoWallConfigureControl.Instance.wall.wallAbstract.Wall.IsNew;
        }
    }
}
