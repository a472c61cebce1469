/*
 * A process-wide registry that holds one AuthorizationRulesManager per business object type. Each
 * manager is created the first time it is asked for with create set. Every AuthorizationRules
 * built for the same type therefore shares one set of type rules.
 */
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.Module.Entity.Security
{
    internal static class SharedAuthorizationRules
    {
        private static Dictionary<Type, AuthorizationRulesManager> _managers =
          new Dictionary<Type, AuthorizationRulesManager>();

        internal static AuthorizationRulesManager GetManager(
          Type objectType, bool create)
        {
            AuthorizationRulesManager result = null;
            // The lookup happens outside the lock, which guards only the creation. If the type is
            // added between the lookup and Add, Add throws an ArgumentException for the duplicate
            // key.
            if (!_managers.TryGetValue(objectType, out result))
            {
                // With create false, an unknown type returns null.
                if (create)
                {
                    lock (_managers)
                    {
                        result = new AuthorizationRulesManager();
                        _managers.Add(objectType, result);
                    }
                }
            }
            return result;
        }

        public static bool RulesExistFor(Type objectType)
        {
            // This becomes true as soon as GetManager has created a manager for the type, even if
            // no rules have been added to it yet.
            return _managers.ContainsKey(objectType);
        }
    }
}
