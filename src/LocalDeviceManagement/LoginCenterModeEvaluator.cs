/*
 * Condition evaluator that is true when ModuleManager's IsLocalLogin equals the condition's
 * IsLocalLogin property (default false); the caller is not used.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace LocalDeviceManagement
{
    public class LoginCenterModeEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            bool isLocalLogin = condition.Properties.Get<bool>("IsLocalLogin", false);

            if (isLocalLogin == ModuleManager.Instance.IsLocalLogin)
                return true;

            return false;
        }
    }
}
