/*
 * Add-in condition that is true only when the selected patrol item is a PatrolQueue whose play
 * state name, such as Playing, Pause or Stop, equals the condition's PlayState attribute.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPatrol
{
    /// <summary>
    /// 选中巡视队列播放状态判断
    /// </summary>
    class PatrolPlayStateCondition : IConditionEvaluator
    {
        /// <summary>
        /// 实现IConditionEvaluator的IsValid方法
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            if (PatrolManager.Instance.SelectedItem == null || !(PatrolManager.Instance.SelectedItem is PatrolQueue))
            {
                return false;
            }
            PatrolQueue q = PatrolManager.Instance.SelectedItem as PatrolQueue;
            // The comparison uses the enum name and is case-sensitive.
            return q.PlayManager.PlayState.ToString() == condition["PlayState"];
        }
    }
}
