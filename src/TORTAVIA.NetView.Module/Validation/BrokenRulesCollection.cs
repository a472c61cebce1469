/*
 * Collection of broken rules keyed by rule name. Adding a rule first removes any entry with the
 * same name, so each rule name appears at most once. GetFirstBrokenRule finds an entry by
 * property. ToString joins all the descriptions, one per line.
 */
using System;
using TORTAVIA.NetView.Module.Collection;
using System.Text;

namespace TORTAVIA.NetView.Module.Validation
{
    /// <summary>
    /// 业务规则的集合
    /// </summary>
    [Serializable()]
    public class BrokenRulesCollection : ExtendCollection<BrokenRule>
    {
        /// <summary>
        /// get first broken rule by property
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public BrokenRule GetFirstBrokenRule(string property)
        {
            // Entries are searched in insertion order and the first match wins. The method returns
            // null when no rule matches the property.
            foreach (BrokenRule rule in this)
            {
                if (rule.Property == property)
                    return rule;
            } 
            return null;
        }

        /// <summary>
        /// Instances can only be created inside this assembly.
        /// </summary>
        internal BrokenRulesCollection()
        { }

        internal void Add(RuleMethod rule)
        {
            // The old entry is removed first, so adding a rule that is already broken keeps a
            // single entry and moves it to the end.
            Remove(rule);
            // The argument is a BrokenRule, so this calls the base collection's Add, not this
            // overload again.
            this.Add(new BrokenRule(rule));
        }

        internal void Remove(RuleMethod rule)
        {
            // The loop stops at the first match; because Add keeps names unique, that match is the
            // only one.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].RuleName == rule.RuleName)
                {
                    this.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            // A newline goes before every description except the first. Rules "A" and "B" give
            // "A", a newline, then "B", and an empty collection gives "".
            bool isFirstLine = true;
            foreach (BrokenRule rule in this)
            {
                if (isFirstLine)
                    isFirstLine = false;
                else
                    result.Append(Environment.NewLine);
                result.Append(rule.Description);
            }
            return result.ToString();
        }
    }
}
