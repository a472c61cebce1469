using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class IsDeviceNullConditionEvaluator : IConditionEvaluator
    {
        #region IConditionEvaluator 成员

        /// <summary>
        /// Callers that are not a TopographicView always pass.
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            TopographicView topoview = caller as TopographicView;
            if (topoview == null) return true;
            bool deviceIsNotNull = topoview.CurrentOffice != null;
            bool conditionTrueAndDeciceIsNull = condition.Properties.Get<bool>("IsNull", true);
            // True when (CurrentOffice != null) equals IsNull, which defaults to true. With IsNull
            // absent, this holds only while an office is set.
            return deviceIsNotNull == conditionTrueAndDeciceIsNull;
        }

        #endregion
    }
}
