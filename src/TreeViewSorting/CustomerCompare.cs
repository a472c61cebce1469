/*
 * Orders TreeView nodes for the customer sort. Nodes tagged Office go ahead of all others, two
 * Route nodes are ordered by their text, and two SubItem nodes are ordered by the sequence number
 * DeviceSequence holds for each ID. Any other pairing, or a null Text, compares as equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    class CustomerCompare :IComparer 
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

            if (xTreeNode.Text == null || yTreeNode.Text == null)
            {
                return 0;
            }

            int retval = 0;
            // Route text is compared only when both nodes are routes, so a Route paired with a
            // SubItem keeps retval at 0.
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

            //处理子节点
            if (xTreeNode.Tag is TORTAVIA.NetView.Module.Entity.SubItem && yTreeNode.Tag is TORTAVIA.NetView.Module.Entity.SubItem)
            {
                //子节点自动排序
                string xSeq = DeviceSequence.Instance.GetSeqByID((xTreeNode.Tag as TORTAVIA.NetView.Module.Entity.SubItem).ID);
                string ySeq = DeviceSequence.Instance.GetSeqByID((yTreeNode.Tag as TORTAVIA.NetView.Module.Entity.SubItem).ID);
                // A SubItem with an empty sequence sorts after one that has a sequence, and two
                // empty sequences tie.
                if (xSeq == "" && ySeq != "")
                    return 1;
                else if (ySeq == "" && xSeq != "")
                    return -1;
                else if (ySeq == "" && xSeq == "")
                    return 0;//都不存在

                // Sequences are compared as integers, so "2" sorts before "10"; a sequence that is
                // not an integer makes int.Parse throw.
                retval = (int.Parse(xSeq)).CompareTo(int.Parse(ySeq));
            }

            return retval;
        }

        #endregion

        /// <summary>
        /// Overridable text comparison used for Route nodes; string.Compare here is
        /// culture-sensitive.
        /// </summary>
        protected virtual int OnCompare(string lhs, string rhs)
        {   
            return string.Compare(lhs, rhs);
        }

    }
}
