/*
 * Makes a TreeView paint its selected node in chosen colors and select a node when its text is
 * clicked. Register switches the tree to OwnerDrawText and hooks DrawNode, MouseDown and Disposed
 * on a new instance, which is held only by those handlers. The one-argument overload uses a dark
 * blue fill with white text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TORTAVIA.NetView.Utility
{
    public class TreeColorService
    {
        static Color defaultBKColor = Color.DarkBlue;
        static Color defaultForeColr = Color.White;

        /// <summary>
        /// 注册颜色服务，此方法表示注册方法并采用默认的颜色，用户也可以自己设置
        /// </summary>
        /// <param name="tv"></param>
        static public void Register(TreeView tv)
        {
            Register(tv, defaultBKColor, defaultForeColr);
        }

        /// <summary>
        /// 注册颜色服务
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="bkColor"></param>
        /// <param name="foreColor"></param>
        static public void Register(TreeView tv, Color bkColor, Color foreColor)
        {
            new TreeColorService(tv, bkColor, foreColor);
        }

        private TreeView m_Owner;
        private Color bkColor;
        private Color foreColor;

        private TreeColorService(TreeView tv, Color bkColor, Color foreColor)
        {
            m_Owner = tv;
            this.bkColor = bkColor;
            this.foreColor = foreColor;
            tv.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tv.DrawNode += new DrawTreeNodeEventHandler(tv_DrawNode);
            tv.MouseDown += new MouseEventHandler(tv_MouseDown);
            tv.Disposed += new EventHandler(tv_Disposed); 
        }

        /// <summary>
        /// GetNodeAt matches the node's whole row, but the node is selected only when the point is
        /// inside node.Bounds, its text rectangle, so clicks on the blank part of a row select
        /// nothing here.
        /// </summary>
        private void tv_MouseDown(object sender, MouseEventArgs e)
        {
            TreeView tvx = sender as TreeView;
            TreeNode node = tvx.GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                if (node.Bounds.Contains(e.X, e.Y))//判断是否是在有效的节点文字范围
                {
                    tvx.SelectedNode = node;
                }
            }
        }

        private void tv_Disposed(object sender, EventArgs e)
        {
            TreeView tvx = sender as TreeView;
            tvx.DrawNode -= new DrawTreeNodeEventHandler(tv_DrawNode);
            tvx.MouseDown -= new MouseEventHandler(tv_MouseDown);
        }

        /// <summary>
        /// Only the selected node is drawn by hand: its text rectangle is filled with bkColor and
        /// its text is drawn in foreColor with the tree's font. Every other node falls back to
        /// default drawing.
        /// </summary>
        private void tv_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            TreeView tvx = sender as TreeView;
            if (e.Node == (sender as TreeView).SelectedNode)
            {
                e.Graphics.FillRectangle(new SolidBrush(bkColor), e.Node.Bounds);
                e.Graphics.DrawString(e.Node.Text, tvx.Font, new SolidBrush(foreColor), e.Bounds.Left, e.Bounds.Top);
            }
            else
            {
                e.DrawDefault = true;
            }
        }
    }
}
