/*
 * True only for an IViewPlay in ViewPlayStates.Normal that holds a previous patrol in
 * LastPatrolor. It fails in every other state or when no earlier patrol exists.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 是否可以开始巡视
    /// </summary>
    public class StartPatrolCondition : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IViewPlay viewPlay = caller as IViewPlay;
            if (viewPlay != null)
            {
                return (viewPlay.CurrentPlayState == ViewPlayStates.Normal && 
                    (viewPlay as IPlayPatrol).LastPatrolor != null);
            }
            return false;
        }
        
        #endregion
    }
}
