/*
 * Arranges six panes on a three-by-three grid. The first pane spans two cells by two at the
 * top-left, two small panes run down the right side beside it, and three small panes fill the
 * bottom row. Children from the seventh on are hidden, and the pane that was selected before is
 * reselected. The constructor sets the direction table for keyboard moves.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要：六画面布局实现
    /// </summary>
    public class LayoutSix : InternalUnRegualrLayout
    {
        internal LayoutSix()
        {
            m_VideoCount = 6;
            LayoutID = "LayoutSix";
            LayoutName = "六画面";
            this.DirectionMatrix = new byte[,] { { 0, 3, 0, 1 }, { 1, 2, 0, 1 }, { 1, 5, 0, 2 }, { 0, 3, 3, 4 }, { 0, 4, 3, 5 }, { 2, 5, 4, 5 } };
        }
        #region ILayout 成员
        /// <summary>
        /// 概要:布局
        /// </summary>
        /// <param name="container">要做处理的控件容器</param>
        /// <param name="layoutEventArgs"></param>
        /// <returns></returns>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);//设置布局方式
            Control Con = container as Control;
            Control selectedControl = SelectedControl;
            // Thirds with integer division. Example: a 900x600 container gives 300x200 small panes
            // and a 600x400 first pane.
            int width = Con.Width / 3;
            int height = Con.Height / 3;
            Con.SuspendLayout();
            // Indexes the first six children directly, so this needs at least six children in the
            // container.
            for (int i = 0; i < m_VideoCount; i++)//新返回的集合永远为六个
            {
                Control item = Con.Controls[i];
                if (i == 0)//第一个控件
                {
                    item.Width = 2 * width;
                    item.Height = 2 * height;
                    item.Left = 0;
                    item.Top = 0;
                }
                else//后面的5个控件
                {
                    item.Width = width;
                    item.Height = height;
                }
            }
            // Hides every child after the sixth, so only the arranged panes show.
            foreach (Control item in Con.Controls)
            {
                item.Visible = Con.Controls.IndexOf(item) >= 0 && Con.Controls.IndexOf(item) < 6;
            }
            Con.Controls[1].Left = 2 * width;
            Con.Controls[1].Top = 0;
            Con.Controls[2].Left = 2 * width;
            Con.Controls[2].Top = height;
            Con.Controls[3].Left = 0;
            Con.Controls[3].Top = 2 * height;
            Con.Controls[4].Left = width;
            Con.Controls[4].Top = 2 * height;
            Con.Controls[5].Left = 2 * width;
            Con.Controls[5].Top = 2 * height;
            Con.ResumeLayout();
            ActivateControl(selectedControl);
            return false;
        }
        #endregion
    }
}
