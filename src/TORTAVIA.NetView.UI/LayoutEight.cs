/*
 * Arranges eight panes. One large pane covers three quarters of the width and height at the
 * top-left, three small panes are stacked down its right side, and four small panes run along the
 * bottom. Children beyond the eighth are hidden, and the previously selected child is reselected
 * afterwards. The constructor supplies the direction table used for keyboard moves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要：8画面设置模块
    /// </summary>
    public class LayoutEight : InternalUnRegualrLayout
    {
        internal LayoutEight()
        {
            this.m_VideoCount = 8;
            this.LayoutID = "LayoutEight";
            this.LayoutName = "八画面";
            // One row per pane, matching Count of 8. The base class passes it to the direction
            // manager.
            this.DirectionMatrix = new byte[,] { { 0, 4, 0, 1 }, { 1, 2, 0, 1 }, { 1, 3, 0, 2 }, { 2, 7, 0, 3 }, { 0, 4, 4, 5 }, { 0, 5, 4, 6 }, { 0, 6, 5, 7 }, { 3, 7, 6, 7 } };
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
            // Quarters with integer division. Example: an 800x600 container gives 200x150 small
            // panes and a 600x450 main pane.
            int width = Con.Width / 4;
            int height = Con.Height / 4;
            foreach (Control item in Con.Controls)
            {
                // IndexOf is at least 0 for every child in the collection, so only the under-8
                // test decides visibility: the first eight are shown.
                item.Visible = Con.Controls.IndexOf(item) >= 0 && Con.Controls.IndexOf(item) < 8;
            }
            Con.SuspendLayout();
            // Indexes 0 through 7 are used directly, so the container needs at least eight
            // children here.
            Con.Controls[0].Location = new Point(0, 0);
            Con.Controls[0].Size = new Size(width * 3, height * 3);
            for (int i = 1; i < this.m_VideoCount && i < Con.Controls.Count; i++)
            {
                Con.Controls[i].Width = width;
                Con.Controls[i].Height = height;
            }
            // Positions come from pane 0's right and bottom edges. Panes 1 to 3 run down x =
            // 3*width, and panes 4 to 7 run along y = 3*height.
            int Xx = Con.Controls[0].Left;
            int Xy = Con.Controls[0].Width + Xx;
            int Yx = Con.Controls[0].Top + Con.Controls[0].Height;
            int Yy = Con.Controls[0].Top;
            Con.Controls[1].Location = new Point(Xy, Yy);
            Con.Controls[2].Location = new Point(Xy, Yy + Con.Controls[1].Height);
            Con.Controls[3].Location = new Point(Xy, Con.Controls[2].Top + Con.Controls[2].Height);
            Con.Controls[4].Location = new Point(Con.Controls[0].Location.X, Yx);
            Con.Controls[5].Location = new Point(Con.Controls[4].Left + Con.Controls[4].Width, Yx);
            Con.Controls[6].Location = new Point(Con.Controls[5].Left + Con.Controls[5].Width, Yx);
            Con.Controls[7].Location = new Point(Con.Controls[6].Left + Con.Controls[6].Width, Con.Controls[3].Top + Con.Controls[3].Height);
            Con.ResumeLayout();
            // Reselects after ResumeLayout, so the remembered pane gets focus, or the first child
            // if that pane was hidden.
            ActivateControl(selectedControl);
            return false;
        }
        #endregion
    }
}
