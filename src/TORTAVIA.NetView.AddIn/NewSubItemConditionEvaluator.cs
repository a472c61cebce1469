/*
 * Enables creating a new sub-item only while a SubItemViewContent instance exists and its Owner is
 * an Office; the caller argument is not consulted.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    public class NewSubItemConditionEvaluator : IConditionEvaluator
    {

        #region IConditionEvaluator 成员

        public bool IsValid(object caller, Condition condition)
        {
            if (SubItemViewContent.Instance != null && SubItemViewContent.Instance.Owner is Office)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
