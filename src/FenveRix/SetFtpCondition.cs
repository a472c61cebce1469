/*
 * Reloads MapPictureServerInfo on every evaluation and returns its IsGetFromFtp flag, so each
 * check reflects what Load reads at that moment.
 */
using ICSharpCode.Core;

namespace FenveRix
{
    /// <summary>
    /// Description of SetFtpCondition.
    /// </summary>
    internal class SetFtpCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            MapPictureServerInfo.Instance.Load();
            return MapPictureServerInfo.Instance.IsGetFromFtp;
        }
    }
}
