/*
 * Condition evaluator that holds only when the caller is a TopographicView whose section's first
 * shape carries a SubItem, and that item's runtime type name is not in the condition's exclude
 * list.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class TopoSubItemEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            TopographicView topoview = caller as TopographicView;
            if (topoview != null && topoview.GetSection().Shapes.Count > 0 && topoview.GetSection().Shapes[0].Data is TORTAVIA.NetView.Module.Entity.SubItem)
            {
                string typeString = condition.Properties.Get<string>("exclude", "");
                return !(Contain((topoview.GetSection().Shapes[0].Data).GetType().Name, typeString));
            }
            return false;
        }
        private bool Contain(string typestring, string typestrings)
        {
            // The exclude value is a bar-separated list with spaces trimmed: "Card | Port" matches
            // Port, and an empty list matches nothing.
            string[] strings = typestrings.Split(new char[] { '|' });
            foreach (string s in strings)
            {
                if (s.Trim() == typestring)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
