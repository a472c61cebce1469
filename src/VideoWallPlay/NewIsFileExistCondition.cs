/*
 * Condition evaluator that compares whether the record navigation control holds any files with the
 * expected HaveFile property.
 */
using ICSharpCode.Core;
using SixteenVideo;

namespace VideoWallPlay
{
    /// <summary>
    /// 判断是否存在文件的条件
    /// </summary>
    class NewIsFileExistCondition : IConditionEvaluator
    {
        #region IConditorEvaluator

        public bool IsValid(object caller, Condition condition)
        {
            VideoWallRecordNavigationControl vc = caller as VideoWallRecordNavigationControl;
            if (vc != null)
            {
                // HaveFile defaults to false, so without it the condition passes only when the
                // file list is empty.
                bool wantFileExist = condition.Properties.Get<bool>("HaveFile", false);
                return wantFileExist == (vc.Files.Count > 0);
            }
            return false;
        }

        #endregion
    }
}
