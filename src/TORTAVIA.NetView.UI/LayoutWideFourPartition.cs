/*
 * Four-pane layout on a 4-by-3 cell grid. Pane 0 fills the left three columns and all three rows,
 * and panes 1 to 3 stack one cell each in the right column. Layout runs the base layout and hides
 * children from index Count onward. It then places each pane relative to the one before and
 * reselects the previously selected pane.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 特殊布局 四画面，第一画面的面积比其余三个大
    /// </summary>
    public class LayoutWideFour : InternalUnRegualrLayout
    {

        internal LayoutWideFour()
        {
            m_VideoCount = 4;  //画面数量
            // Row n of the matrix below belongs to pane n and, read against the positions in
            // Layout, lists the panes above, below, left and right, with a pane's own index at an
            // edge. For example, row 2 {1,3,0,2} puts pane 1 above, pane 3 below, pane 0 to the
            // left and nothing to the right.
            LayoutID = "LayoutWideFour"; //自定义布局配置ID
            //方向矩阵

            DirectionMatrix = new Byte[,]  { { 0, 0, 0, 1 }, { 1, 2, 0, 1}, { 1, 3, 0, 2 }, { 2, 3, 0, 3 } };
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);
            Control con = container as Control;
            Control c = SelectedControl;
            int Width = con.Width / 4;
            // With an 800 by 600 container, the cells are 200 by 200. Pane 0 becomes 600 by 600,
            // and panes 1 to 3 sit at x 600 and y 0, 200 and 400.
            int Height = con.Height / 3;

            System.Drawing.Size size = new System.Drawing.Size(Width, Height);
            con.SuspendLayout();
            //将多余的窗格隐藏
            foreach (Control ctrl in con.Controls)
            {
                Control control = ctrl as Control;
                ctrl.Visible = con.Controls.IndexOf(control) >= 0 && con.Controls.IndexOf(control) < Count;
            }

            // Pane 0 is sized before the others because each of them takes its X from pane 0's
            // Right edge. The code assumes at least four children.
            con.Controls[0].Location = new System.Drawing.Point(0, 0);
            con.Controls[0].Width = 3 * Width;
            con.Controls[0].Height = 3 * Height;

            //第二画面在第一画面的右侧
            con.Controls[1].Location = new System.Drawing.Point(con.Controls[0].Right, con.Controls[0].Top);
            con.Controls[1].Size = size;

            //第三画面紧跟在第二画面的下面
            con.Controls[2].Location = new System.Drawing.Point(con.Controls[0].Right, con.Controls[1].Bottom);
            con.Controls[2].Size = size;

            //第四画面紧跟在第三画面的下面
            con.Controls[3].Location = new System.Drawing.Point(con.Controls[0].Right, con.Controls[2].Bottom);
            con.Controls[3].Size = size;

            con.ResumeLayout(); ;
            ActivateControl(c);
            return false;
        }


    }

    /// <summary>
    /// 四画面特殊布局分区注册点
    /// </summary>
    public class LoadLayoutWideFourRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutWideFourRegister.Instance;
        }

        #endregion
    }
}
