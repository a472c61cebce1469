/*
 * Condition evaluator that passes when the hit screen on the selected wall is already part of a
 * split, having more than one child screen or a parent shape.
 */
using ICSharpCode.Core;

namespace VideoWallPlay
{
    class ScreenHasMuiltiCondition : IConditionEvaluator 
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            // A missing wall, hit screen or output channel makes the condition fail.
            if ((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract == null)
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen == null)
                || (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.Screen.OutputChannel == null))
                return false;
            // The check passes both for a screen with several children and for one that has a
            // parent shape.
            return ((VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.ChildScreens.Count
                > 1)
                || 
                (VideoWallPlayControl.Instance.videoControl.videoWallAbstract.SelectedWallAbstract.HitedScreen.ParentShape != null)
                );
        }

        #endregion
    }
}
