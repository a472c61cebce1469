/*
 * Condition that ignores the caller and the condition properties and returns the global
 * VideoConfigService.PicInPicEnable setting.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 判断是否启用短时间回看功能
    /// </summary>
    internal class IsShortTimeFileBackEnableConditionEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            return VideoConfigService.PicInPicEnable;           
        }

        #endregion
    }
}
