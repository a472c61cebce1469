/*
 * Orders TreeView nodes by identity. Nodes tagged Office precede all others, two Route nodes are
 * ordered by their text, and two SubItem nodes are ordered by their ID strings. Mixed tags or a
 * null Text yield 0, which leaves those pairs unordered.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    class IDCompare : IComparer
    {

        #region IComparer 成员
        public int Compare(object x, object y)
        {
            TreeNode xTreeNode = x as TreeNode;
            TreeNode yTreeNode = y as TreeNode;

            // The Office check comes before the null-text check, so an Office node outranks any
            // other node even when a Text is null.
            if (xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office && !(yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office))
            {
                return -1;
            }
            else if (!(xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office) && yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.Office)
            {
                return 1;
            }

            if (xTreeNode.Text == null || yTreeNode.Text == null)
            {
                return 0;
            }

            int retval = 0;
            if (xTreeNode.Tag is TORTAVIA.NetView.Module.Route && yTreeNode.Tag is TORTAVIA.NetView.Module.Route)
            {
                if (xTreeNode.Text.Length == 0 || yTreeNode.Text.Length == 0)
                {
                    retval = xTreeNode.Text.CompareTo(yTreeNode.Text);
                }
                else
                {
                    retval = (OnCompare(xTreeNode.Text, yTreeNode.Text));
                }
            }

            if (xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.SubItem && yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.SubItem)
            {
                // IDs are compared as strings, not numbers, so "10" sorts before "9" because '1'
                // precedes '9'.
                retval = (OnCompare((xTreeNode.Tag as TORTAVIA.NetView.Module.Entity.SubItem).ID, (yTreeNode.Tag as TORTAVIA.NetView.Module.Entity.SubItem).ID));
            }

            return retval;
        }

        #endregion

        /// <summary>
        /// Overridable comparison shared by the Route and SubItem cases.
        /// </summary>
        protected virtual int OnCompare(string lhs, string rhs)
        {
            return string.Compare(lhs, rhs);
        }
    }
}
