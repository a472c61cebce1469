/*
 * Add-in condition that is true when the selected patrol item's type, or its direct base type, has
 * the name given in the typename attribute. With checkroot set to true, in any case, it also
 * requires ParentType not to be -1.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPatrol
{
    /// <summary>
    /// 选中节点类型判断
    /// </summary>
    class SelectedItemTypeCondition : IConditionEvaluator
    {
        /// <summary>
        /// 实现IConditionEvaluator的IsValid方法
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            if (PatrolManager.Instance.SelectedItem == null)
            {
                return false;
            }
            Type selectedType = PatrolManager.Instance.SelectedItem.GetType();
            string xmlTypeName = condition["typename"];
            string checkRoot = condition["checkroot"];
            bool result = false;
            if (selectedType.Name.Equals(xmlTypeName))
            {
                result = true;
            }
            else
            {
                // Only one level of inheritance is checked, so a type two levels below the named
                // one does not match.
                result = selectedType.BaseType.Name.Equals(xmlTypeName);
            }
            // The checkroot attribute must be present, because ToUpper is called on it.
            if (result && checkRoot.ToUpper() == "TRUE")
            {
                result = !(PatrolManager.Instance.SelectedItem.ParentType == -1);
            }
            return result;
        }
    }
}
