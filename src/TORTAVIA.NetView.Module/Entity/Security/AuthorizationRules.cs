using System;
using TORTAVIA.NetView.Module.Rule;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Module.Entity.Security
{
    /// <summary>
    /// Provides rules to determine read and write authorization
    /// for properties based on a principal's roles.
    /// </summary>
    /// <remarks>
    /// <para>
    /// See the RolesForProperty class for a description of the
    /// rules that control read and write access to a property.
    /// </para><para>
    /// This class works in conjunction with your business
    /// object as follows:
    /// </para><para>
    /// <b>Shared rules</b>
    /// </para><para>
    /// Typically an instance of this class will be created in the
    /// business object's static way, and the SharedAuthRules
    /// property will return the result. This leads to consistent
    /// authorization rules for all instances of the object.
    /// </para><para>
    /// If different instances of the object need different shared rules,
    /// the business object should override the ShareAuthRules property
    /// to return different rules in the right cirsumstances.
    /// </para><para>
    /// Only one set of shared rules can exist per Type, so two instances
    /// of a single object can't share rules but have different rules.
    /// One way to achieve this different behavior is to examine the
    /// state of the object in the override of ShareAuthRules to determine
    /// what behavior is correct for the current state of the instance.
    /// </para><para>
    /// <b>Instance rules</b>
    /// </para><para>
    /// Only use instance rules for unique behaviors that apply only to
    /// that particular instance of an object.
    /// </para><para>
    /// For instance, a read-write element if a user is in the right
    /// workflow state, but is read-only in other states. To accomplish
    /// this without shared rules, the data portal needs to create new
    /// object instances for each instance created or read.
    /// </para><para>
    /// Relying on instance rules is slower than using shared rules because
    /// all role checks must be applied to every instance of the object.
    /// </para>
    /// </remarks>
    [Serializable()]
    public class AuthorizationRules
    {
        /// <summary>
        /// Type key used to find the shared rules in SharedAuthorizationRules.
        /// </summary>
        Type _businessObjectType;
        AuthorizationRulesManager _typeRules;
        AuthorizationRulesManager _instanceRules;

        /// <summary>
        /// Creates an instance of this type.
        /// </summary>
        /// <param name="businessObjectType">
        /// Type of the business objects for these shared authorization rules.
        /// </param>
        public AuthorizationRules(Type businessObjectType)
        {
            _businessObjectType = businessObjectType;
        }

        /// <summary>
        /// Created on first use, so any query, including the Has* checks, allocates an empty
        /// instance manager.
        /// </summary>
        AuthorizationRulesManager InstanceRules
        {
            get
            {
                if (_instanceRules == null)
                {
                    _instanceRules = new AuthorizationRulesManager();
                }
                return _instanceRules;
            }
        }

        /// <summary>
        /// The first access registers a manager for the type, so RulesExistFor returns true
        /// afterwards even if no rule was added.
        /// </summary>
        AuthorizationRulesManager TypeRules
        {
            get
            {
                if (_typeRules == null)
                {
                    _typeRules = SharedAuthorizationRules.GetManager(
                      _businessObjectType, true);
                }
                return _typeRules;
            }
        }

        #region Instance Role Lists

        /// <summary>
        /// Allow users in one or more roles to read the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be granted access.</param>
        public void InstanceAllowRead(string propertyName, params string[] roles)
        {
            // Instance rules affect only this object, and they are checked before the shared
            // rules.
            RolesForProperty p = InstanceRules.GetRolesForProperty(propertyName);

            foreach (string role in roles)
                p.ReadAllowed.Add(role);
        }

        /// <summary>
        /// Deny users in one or more roles to read the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be denied access.</param>
        public void InstanceDenyRead(string propertyName, params string[] roles)
        {
            RolesForProperty p = InstanceRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.ReadDenied.Add(role);
        }

        /// <summary>
        /// Allow users in one or more roles to write the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be granted access.</param>
        public void InstanceAllowWrite(string propertyName, params string[] roles)
        {
            RolesForProperty p = InstanceRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.WriteAllowed.Add(role);
        }

        /// <summary>
        /// Deny users in one or more roles to write the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be denied access.</param>
        public void InstanceDenyWrite(string propertyName, params string[] roles)
        {
            RolesForProperty p = InstanceRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.WriteDenied.Add(role);
        }
        #endregion

        #region Shared Role Lists

        /// <summary>
        /// Allow users in one or more roles to read the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be granted access.</param>
        public void AllowRead(string propertyName, params string[] roles)
        {
            // Shared rules apply to every object of _businessObjectType, because the manager is
            // keyed by type.
            RolesForProperty p = TypeRules.GetRolesForProperty(propertyName);

            foreach (string role in roles)
                p.ReadAllowed.Add(role);
        }

        /// <summary>
        /// Deny users in one or more roles to read the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be denied access.</param>
        public void DenyRead(string propertyName, params string[] roles)
        {
            RolesForProperty p = TypeRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.ReadDenied.Add(role);
        }

        /// <summary>
        /// Allow users in one or more roles to write the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be granted access.</param>
        public void AllowWrite(string propertyName, params string[] roles)
        {
            RolesForProperty p = TypeRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.WriteAllowed.Add(role);
        }

        /// <summary>
        /// Deny users in one or more roles to write the
        /// specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="roles">List of roles to be denied access.</param>
        public void DenyWrite(string propertyName, params string[] roles)
        {
            RolesForProperty p = TypeRules.GetRolesForProperty(propertyName);
            foreach (string role in roles)
                p.WriteDenied.Add(role);
        }
        #endregion

        /// <summary>
        /// Determines if read-allowed roles exist for a given
        /// property.
        /// </summary>
        /// <param name="propertyName">Name of the property to check.</param>
        /// <returns>True if any read-allowed roles exist, otherwise false.</returns>
        public bool HasReadAllowedRoles(string propertyName)
        {
            // True if either the instance or the shared rules list any read-allowed role.
            if (this.InstanceRules.GetRolesForProperty(propertyName).ReadAllowed.Count > 0)
                return true;
            else
                return (this.TypeRules.GetRolesForProperty(propertyName).ReadAllowed.Count > 0);
        }

        /// <summary>
        /// Determines if the current thread's principal can read
        /// the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if read allowed, otherwise false.</returns>
        public bool IsReadAllowed(string propertyName)
        {
            // Read is allowed if the instance rules allow it. Otherwise the shared rules decide,
            // so an instance can widen but not narrow the shared grant.
            System.Security.Principal.IPrincipal principal = ModuleManager.Instance.Context.User;
            if (InstanceRules.GetRolesForProperty(propertyName).IsReadAllowed(principal)) return true;

            return TypeRules.GetRolesForProperty(propertyName).IsReadAllowed(principal);
        }

        /// <summary>
        /// Determines if read-denied roles exist for a given
        /// property.
        /// </summary>
        /// <param name="propertyName">Name of the property to check.</param>
        /// <returns>True if any read-denied roles exist, otherwise false.</returns>
        public bool HasReadDeniedRoles(string propertyName)
        {
            // True if either level lists any read-denied role.
            if (this.InstanceRules.GetRolesForProperty(propertyName).ReadDenied.Count > 0)
                return true;
            else
                return (this.TypeRules.GetRolesForProperty(propertyName).ReadDenied.Count > 0);
        }

        /// <summary>
        /// Determines if the current thread's principal is denied
        /// reading the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if read denied, otherwise false.</returns>
        public bool IsReadDenied(string propertyName)
        {
            // Denial from either level is enough. Instance rules are checked first.
            System.Security.Principal.IPrincipal principal = ModuleManager.Instance.Context.User;
            if (InstanceRules.GetRolesForProperty(propertyName).IsReadDenied(principal)) return true;
            return TypeRules.GetRolesForProperty(propertyName).IsReadDenied(principal);
        }
        /// <summary>
        /// Determines if write-allowed roles exist for a given
        /// property.
        /// </summary>
        /// <param name="propertyName">Name of the property to check.</param>
        /// <returns>True if any write-allowed roles exist, otherwise false.</returns>
        public bool HasWriteAllowedRoles(string propertyName)
        {
            // True if either level lists any write-allowed role.
            if (this.InstanceRules.GetRolesForProperty(propertyName).WriteAllowed.Count > 0)
                return true;
            else
                return (this.TypeRules.GetRolesForProperty(propertyName).WriteAllowed.Count > 0);
        }

        /// <summary>
        /// Determines if the current thread's principal can write
        /// the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if write is allowed, otherwise false.</returns>
        public bool IsWriteAllowed(string propertyName)
        {
            // Allowed if either level allows it, instance rules first.
            System.Security.Principal.IPrincipal principal = ModuleManager.Instance.Context.User;
            if (InstanceRules.GetRolesForProperty(propertyName).IsWriteAllowed(principal)) return true;
            return TypeRules.GetRolesForProperty(propertyName).IsWriteAllowed(principal);
        }

        /// <summary>
        /// Determines if write-denied roles exist for a given
        /// property.
        /// </summary>
        /// <param name="propertyName">Name of the property to check.</param>
        /// <returns>True if any write-denied roles exist, otherwise false.</returns>
        public bool HasWriteDeniedRoles(string propertyName)
        {
            // True if either level lists any write-denied role.
            if (this.InstanceRules.GetRolesForProperty(propertyName).WriteDenied.Count > 0)
                return true;
            else
                return (this.TypeRules.GetRolesForProperty(propertyName).WriteDenied.Count > 0);
        }

        /// <summary>
        /// Determines if the current thread's principal is denied
        /// writing the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if write denied, otherwise false.</returns>
        public bool IsWriteDenied(string propertyName)
        {
            // Denial from either level is enough. Instance rules are checked first.
            System.Security.Principal.IPrincipal principal = ModuleManager.Instance.Context.User;
            if (InstanceRules.GetRolesForProperty(propertyName).IsWriteDenied(principal)) return true;
            return TypeRules.GetRolesForProperty(propertyName).IsWriteDenied(principal);
        }
    }
}
