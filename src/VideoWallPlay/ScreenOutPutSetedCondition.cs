/*
 * Condition evaluator that passes once a wall is selected, a screen on it is hit and that screen
 * has an output channel assigned.
 */
using ICSharpCode.Core;

namespace VideoWallPlay
{
    class ScreenOutPutSetedCondition : IConditionEvaluator
    {




        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            // The && chain short-circuits, so later links are read only when earlier ones are
            // non-null.
            return (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract != null)
                &&  (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen!=null)
                && (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.Screen.OutputChannel != null);
        }

        #endregion
    }
}
