/*
 * Menu condition that is true when any ControlViewPlay under the caller's ViewPlayManager is
 * playing. The manager is found by walking up two parents from the caller control.
 */
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 是否正在播放
    /// </summary>
    class AtLeastOnePlayingConditionEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IPlay player = caller as IPlay;
            // If the caller's Parent.Parent is not a ViewPlayManager, the condition is false.
            ViewPlayManager viewPlayManager = (((player as Control).Parent.Parent) as ViewPlayManager);
            if (viewPlayManager != null)
            {
                foreach (Control ctrl in viewPlayManager.Controls)
                {
                    ControlViewPlay controlViewPlay = ctrl as ControlViewPlay;
                    // Returns at the first playing view, so later views are not checked.
                    if (controlViewPlay.IsPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
