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
            bool deviceIsNull = topoview.CurrentOffice == null;
            bool conditionTrueAndDeciceIsNull = condition.Properties.Get<bool>("IsNull", true);
            // True when (CurrentOffice == null) equals IsNull, which defaults to true. With IsNull
            // absent, this holds only while no office is set.
            return deviceIsNull == conditionTrueAndDeciceIsNull;
        }

        #endregion
    }
}
