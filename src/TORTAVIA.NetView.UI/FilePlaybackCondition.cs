/*
 * Condition that is true only when the caller is an IFilePlayBack that is currently playing; any
 * other caller gives false.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    class FilePlaybackCondition : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            IFilePlayBack filePlay = caller as IFilePlayBack;
            if (filePlay!= null)
            {
                return filePlay.IsPlaying ;
            }
            return false;
        }

        #endregion
    }
}
