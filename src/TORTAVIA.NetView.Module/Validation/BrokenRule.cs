using System;
using System.Reflection;

namespace TORTAVIA.NetView.Module.Validation
{
    /// <summary>
    /// Stores details about rules that are broken by a business
    /// object.
    /// </summary>
    [Serializable()]
    public class BrokenRule
    {
        private string m_RuleName;
        private string m_Description;
        private string m_Property;


        /// <summary>
        /// Copies the name, description and property out of the rule at creation. Later changes to
        /// the rule do not alter this record. rule and its RuleArgs must be non-null.
        /// </summary>
        internal BrokenRule(RuleMethod rule)
        {
            m_RuleName = rule.RuleName;
            m_Description = rule.RuleArgs.Description;
            m_Property = rule.RuleArgs.PropertyName;
        }
        #region Properties
        /// <summary>
        /// Gets the name of the broken rule.
        /// </summary>
        public string RuleName
        {
            get { return m_RuleName; }
        }
        /// <summary>
        /// Gets the description of the broken rule.
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }
        /// <summary>
        /// Gets the name of the business object property that
        /// is broken.
        /// </summary>
        public string Property
        {
            get { return m_Property; }
        }
        #endregion
    }
}
