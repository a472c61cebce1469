/*
 * Keeps one AuthorizationRulesManager per object type in a static dictionary. GetManager can
 * create and register a missing manager, and RulesExistFor reports whether one exists.
 */
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.Module.Entity.Security
{
  internal static class SharedAuthorizationRules
  {
    private static Dictionary<Type, AuthorizationRulesManager> _managers = new Dictionary<Type, AuthorizationRulesManager>();

    internal static AuthorizationRulesManager GetManager(Type objectType, bool create)
    {
      AuthorizationRulesManager result = null;
      // If no manager exists and create is false, null is returned.
      if (!_managers.TryGetValue(objectType, out result))
        if (create)
          lock (_managers)
          {
            result = new AuthorizationRulesManager();
            _managers.Add(objectType, result);
          }
      return result;
    }

    public static bool RulesExistFor(Type objectType)
    {
      return _managers.ContainsKey(objectType);
    }
  }
}
