/*
 * Snapshot of a failed validation rule: the internal constructor copies the rule's name and its
 * arguments' description and property name into read-only properties, so later changes to the
 * RuleArgs are not reflected. Marked serializable.
 */
using System;

namespace TORTAVIA.NetView.Module.Validation
{
    [Serializable]
    public class BrokenRule
    {
        private string m_RuleName;
        private string m_Description;
        private string m_Property;
        internal BrokenRule(RuleMethod rule)
        {
            m_RuleName = rule.RuleName;
            m_Description = rule.RuleArgs.Description;
            m_Property = rule.RuleArgs.PropertyName;
        }
        public string RuleName
        {
            get
            {
                return m_RuleName;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
        }
        public string Property
        {
            get
            {
                return m_Property;
            }
        }

    }
}
