/*
 * Matches the caller's playing state against the IsPlaying condition property, which defaults to
 * false.
 */
using ICSharpCode.Core;


namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 是否正在播放
    /// </summary>
    class IsPlayingConditionEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IPlay player = caller as IPlay;

            bool boolValue = condition.Properties.Get<bool>("IsPlaying", false);

            // A null or non-IPlay caller counts as not playing, so it satisfies IsPlaying=false.
            return ((player != null && player.IsPlaying) == boolValue);
        }

        #endregion
    }
}
