/*
 * Condition evaluator that passes only when the caller is a VideoWallRecordNavigationControl with
 * at least one selected file; any other caller, including null, fails.
 */
using ICSharpCode.Core;
using SixteenVideo;

namespace VideoWallPlay
{
    /// <summary>
    /// 文件已经选择条件
    /// </summary>
    class FileSelectedCondition : IConditionEvaluator
    {
        #region IConditorEvaluator
        public bool IsValid(object caller, Condition condition)
        {
            VideoWallRecordNavigationControl vc = caller as VideoWallRecordNavigationControl;
            return ((vc != null) && (vc.SelectedFiles.Count > 0));
        } 
        #endregion

    }
}
