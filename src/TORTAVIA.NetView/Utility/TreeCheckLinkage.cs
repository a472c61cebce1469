/*
 * Links the check boxes in a TreeView when the user checks a node with the mouse. A checked leaf
 * whose Tag is an EncoderChildrenDevice also checks its parent. A node with children pushes its
 * new state down to all of its descendants. SetCheckLinkage builds an instance that is held only
 * by its handlers on the tree. The AfterCheck handler detaches itself while it changes other nodes
 * and then reattaches, and the Disposed handler removes all four subscriptions.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility
{
    public class TreeCheckLinkage
    {
        /// <summary>
        /// Set by any mouse-down and cleared only after a handled AfterCheck, so checks made from
        /// code with no mouse-down before them get no linkage.
        /// </summary>
        private bool isMouseDown = false;

        static public void SetCheckLinkage(TreeView tv, bool upLinkage, bool downLinkage)
        {
            new TreeCheckLinkage(tv, upLinkage, downLinkage);
        }

        private TreeView m_Owner;
        private bool upLinkage;
        private bool downLinkage;

        private TreeCheckLinkage(TreeView tv, bool upLinkage, bool downLinkage)
        {
            m_Owner = tv;
            this.upLinkage = upLinkage;
            this.downLinkage = downLinkage;
            tv.MouseDown += new MouseEventHandler(tv_MouseDown);
            tv.MouseUp += new MouseEventHandler(tv_MouseUp);
            tv.AfterCheck += new TreeViewEventHandler(tv_AfterCheck);
            tv.Disposed += new EventHandler(tv_Disposed);
        }

        void tv_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
        }

        void tv_MouseUp(object sender, MouseEventArgs e)
        {
           
        }

        private void tv_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (isMouseDown == true)
            {
                // Without this detach, setting tn.Parent.Checked or the children's states would
                // re-enter this handler. With it, up-linkage reaches only the direct parent and
                // never the grandparent.
                PauseCheckLinkage();
                TreeNode tn = e.Node;
                if (tn != null)
                {
                    if (upLinkage&&tn.Checked)
                    { 
                        //如果点击的是一个被选中的子节点上移联动父节点
                        if (tn.Tag is EncoderChildrenDevice && tn.Nodes.Count <= 0)
                        {
                            tn.Parent.Checked = true;
                        }
                    }

                    if (downLinkage && tn.Nodes.Count > 0)
                    {
                        DoCheckLinageDown(tn);
                    }
                }
                // When both linkage flags are false the handler is not reattached, so it runs for
                // at most one mouse-driven check.
                ResumeCheckLinkage();
                isMouseDown = false;
            }

           
        }

        private void tv_Disposed(object sender, EventArgs e)
        {
            TreeView tv = m_Owner;
            tv.MouseDown -= new MouseEventHandler(tv_MouseDown);
            tv.MouseUp -= new MouseEventHandler(tv_MouseUp);
            tv.AfterCheck -= new TreeViewEventHandler(tv_AfterCheck);
            tv.Disposed -= new EventHandler(tv_Disposed); 
        }

        /// <summary>
        /// Copies tn's state depth-first. For example, checking a node whose two children each have
        /// one child sets all four descendants to checked.
        /// </summary>
        private void DoCheckLinageDown(TreeNode tn)
        {
            if (tn.Nodes.Count <= 0)
            {
                return;
            }
            foreach (TreeNode node in tn.Nodes)
            {
                node.Checked = tn.Checked;
                DoCheckLinageDown(node);
            }
        }

        private void PauseCheckLinkage()
        {
            m_Owner.AfterCheck -= new TreeViewEventHandler(tv_AfterCheck);
        }

        private void ResumeCheckLinkage()
        {
            if (upLinkage || downLinkage)
            {
                m_Owner.AfterCheck += new TreeViewEventHandler(tv_AfterCheck);
            }
        }
    }
}
