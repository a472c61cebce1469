/*
 * Condition evaluator that returns true when the calling TreeListView is empty, or when the office
 * owning its first item has no StoreGroup items. Any other caller, a null ParentOffice, or an
 * office with at least one group gives false.
 */
using System;
using System.Collections.Generic;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
namespace TORTAVIA.NetView.AddIn
{
    #region  ÷ª”–“ª∏ˆ◊È∂‘”⁄“ª∏ˆ∆Û“µ
    //÷ª”–“ª∏ˆ◊È∂‘”⁄“ª∏ˆ∆Û“µ
    internal class OnlyOneStoreGroupInAOfficeEvaluator : IConditionEvaluator
    {
        public bool IsValid(object caller, Condition condition)
        {
            Office Office=null;
            TreeListView tv = caller as TreeListView;
            if (tv != null)
            {
                if (tv.Items.Count > 0)
                {
                    // The first row's SubItem decides the office for the whole list.
                    Office = (tv.Items[0].Tag as SubItem).ParentOffice;
                    // Groups are copied into a collection only to count them; with zero groups the
                    // condition holds.
                    IDNameCollection<StoreGroup> mStoreGroup = new IDNameCollection<StoreGroup>();
                    if(Office != null)
                    {
                        IEnumerable<StoreGroup> storeGroups = Office.Items.GetItems<StoreGroup>();
                        foreach (StoreGroup item in storeGroups)
                        {
                            mStoreGroup.Add(item);
                        }

                        if (mStoreGroup.Count < 1)
                        {
                            return true;
                        }

                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
    }
    #endregion
}
