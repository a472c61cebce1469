/*
 * Picks a decoder limit rule by manufacturer or by rule ID from rules built once from the add-in
 * tree path. When no rule matches, it falls back to a built-in default rule.
 */
using System.Collections.Generic;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
    public class DecoderLimitService
    {
        private static IDecoderLimitConfig m_DefaultRule;
        private static IList<IDecoderLimitConfig> m_AllRules;

        private static string DecoderLimitAddinPath
        {
            get
            {
                return "/DecoderLimitAddinPath/Rules";
            }
        }

        /// <summary>
        /// Builds the default rule and the rule list on first access and keeps both in static
        /// fields shared by every instance.
        /// </summary>
        private static IList<IDecoderLimitConfig> AllRules
        {
           
            get
            {
                if (m_AllRules == null)
                {
                    m_DefaultRule = new DefaultKDecoderRule();
                    m_AllRules = AddInTree.BuildItems<IDecoderLimitConfig>(DecoderLimitAddinPath,
                        null, false);
                }

                return m_AllRules;
            }
        }

        /// <summary>
        /// Returns the first rule, in add-in tree order, whose ManufactureID equals the argument.
        /// The default rule already exists by the fallback, because the loop read AllRules first.
        /// </summary>
        public IDecoderLimitConfig GetConfigByManufacture(string manufactureID)
        {
            foreach (IDecoderLimitConfig rule in AllRules)
            {
                if (rule.ManufactureID == manufactureID)
                {
                    return rule;
                }
            }
           
            return m_DefaultRule;           
        }

        public IDecoderLimitConfig GetConfigByRuleID(string ruleID)
        {
            foreach (IDecoderLimitConfig rule in AllRules)
            {
                if (rule.RuleID == ruleID)
                {
                    return rule;
                }
            }
            return m_DefaultRule;        
        }

    }
}
