/*
 * Arranges six panes on a four-by-three grid for wide containers. Two large panes of two cells by
 * two sit at the top-left and bottom-right. Two small panes sit under the first large pane and two
 * beside it at the top. Children past Count are hidden, and the previous selection is reselected
 * after arranging.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;
using System.Drawing;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要:宽屏6画面
    /// </summary>
    public class LayoutWideSix : InternalUnRegualrLayout
    {
        internal LayoutWideSix()
        {
            // No LayoutName is set here, so Name stays an empty string unless it is assigned
            // later.
            this.m_VideoCount = 6;
            this.DirectionMatrix = new byte[,] { { 0, 1, 0, 5 }, { 0, 1, 1, 2 }, { 0, 2, 1, 5 }, { 3, 5, 0, 4 }, { 4, 5, 3, 4 }, { 3, 5, 0, 5 } };
            this.LayoutID = "LayoutWideSix";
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
            // Example: an 800x600 container gives 200x200 small panes and 400x400 large ones.
            int width = Con.Width / 4;
            int height = Con.Height / 3;
            Size siz = new Size(width, height);
            Con.SuspendLayout();
            foreach (Control item in Con.Controls)
            {
                item.Visible = Con.Controls.IndexOf(item) >= 0 && Con.Controls.IndexOf(item) < this.Count;
            }
            Con.Controls[0].Location = new Point(0, 0);
            Con.Controls[0].Size = new Size(width * 2, height * 2);
            // Each position is read from an already placed pane's Right, Bottom, Left or Top, so
            // the order of these assignments matters.
            Con.Controls[1].Location = new Point(Con.Controls[0].Left, Con.Controls[0].Bottom);
            Con.Controls[1].Size = siz;
            Con.Controls[2].Location = new Point(Con.Controls[1].Right, Con.Controls[1].Top);
            Con.Controls[2].Size = siz;
            Con.Controls[3].Location = new Point(Con.Controls[0].Right, Con.Controls[0].Top);
            Con.Controls[3].Size = siz;
            Con.Controls[4].Location = new Point(Con.Controls[3].Right, Con.Controls[3].Top);
            Con.Controls[4].Size = siz;
            Con.Controls[5].Location = new Point(Con.Controls[3].Left, Con.Controls[3].Bottom);
            Con.Controls[5].Size = new Size(width * 2, height * 2);
            Con.ResumeLayout();
            ActivateControl(selectedControl);
            return false;
        }
        #endregion
    }

}
