/*
 * Tree-node comparer whose Compare returns -1 for every pair without looking at either node.
 */
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    class DefaultCompare : IComparer
    {
        #region IComparer 成员

        public int Compare(object x, object y)
        {
            
            return -1;
        }

        #endregion
    }
}
