/*
 * Condition that is true only when the caller is an IViewPlay whose CurrentPlayState is
 * ViewPlayStates.Patrol; any other caller gives false.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 是巡视状态
    /// </summary>
    public class IsPatrolCondition : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IViewPlay viewPlay = caller as IViewPlay;
            if (viewPlay != null)
            {
                return (viewPlay.CurrentPlayState == ViewPlayStates.Patrol);
            }
            return false;
        }
        
        #endregion
    }
}
