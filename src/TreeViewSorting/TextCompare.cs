/*
 * Orders TreeView nodes by their Text for the name sort, after placing nodes tagged Office ahead
 * of all others. Unlike the other comparers, it compares text for every tag type, not only for
 * routes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    class TextCompare : IComparer
    {
        #region IComparer 成员

        public int Compare(object x, object y)
        {
            TreeNode xTreeNode = x as TreeNode;
            TreeNode yTreeNode = y as TreeNode;
           

            if (xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office && !(yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office))
            {
                return -1;
            }
            else if (!(xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office) && yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office)
            {
                return 1;
            }

            // A null Text on either side makes the pair equal instead of reaching string
            // comparison.
            if (xTreeNode.Text == null || yTreeNode.Text == null)
            {
                return 0;
            }

            int retval = 0;
            // With an empty Text, CompareTo puts the empty string before any non-empty one;
            // otherwise OnCompare decides.
            if (xTreeNode.Text.Length == 0 || yTreeNode.Text.Length == 0)
            {
                retval = xTreeNode.Text.CompareTo(yTreeNode.Text);
            }
            else
            {
                retval = (OnCompare(xTreeNode.Text, yTreeNode.Text));
            }
            

            return retval;
        }

        #endregion

        protected virtual int OnCompare(string lhs, string rhs)
        {
            return string.Compare(lhs, rhs);
        }

    }
}
