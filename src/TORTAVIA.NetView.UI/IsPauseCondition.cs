/*
 * Compares whether the caller's file playback is paused with the condition's Paused property, so
 * Paused=false matches every non-paused state.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 是否播放暂停状态
    /// </summary>
    class IsPauseCondition : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            if (caller is IFilePlayBack)
            {
                IFilePlayBack player = caller as IFilePlayBack;
                // Paused defaults to false. Callers that are not IFilePlayBack fail whatever the
                // property says.
                bool value = condition.Properties.Get<bool>("Paused", false);
                return (player.FilePlayState == FilePlayBackState.Pause) == value;
            }

            return false;
        }

        #endregion
    }
}
