/*
 * Compares whether the caller's camera allows control with the condition's CanControl property, so
 * one evaluator can serve both true and false tests.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 摄像机是否授权
    /// </summary>
    class CameraIsCanControlConditionEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IPlay player = caller as IPlay;

            // CanControl defaults to false when absent, which makes the condition match
            // uncontrollable views.
            bool boolValue = condition.Properties.Get<bool>("CanControl", false);
            bool canControl = false;
            if (player is IViewPlay)
            {
                // A non-IViewPlay caller or a null CameraDevice counts as not controllable.
                canControl = ((player as IViewPlay).CameraDevice != null) && ((player as IViewPlay).CameraDevice.IsControl);
            }

            //不匹配则返回flase
            return canControl== boolValue;
        }

        #endregion
    }
}
