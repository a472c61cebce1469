/*
 * Condition evaluator that is true when the condition's FunctionID property is a key in
 * IncrementFunctionService's dictionary. A missing property gives an empty key.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    class IncrementFunctionCondition : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            string FunctionID=condition.Properties.Get<string>("FunctionID", "");
            return IncrementFunctionService.Instance.Dictionary.ContainsKey(FunctionID);
        }
    }
}
