/*
 * True when a screen on the shared configure control's wall is currently hit, that is, when
 * HitedScreen is set.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallConfigure
{
    class ScreenClickedCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            return VideoWallConfigureControl.Instance.wall.wallAbstract.HitedScreen != null;
        }
    }
}
