/*
 * Thirteen-pane layout on a 4-by-4 cell grid. Twelve panes take one cell each, and pane 12 spans
 * the central 2-by-2 cells. The constructor sets the count, ID, name and direction matrix. Layout
 * runs the base layout, hides children past index 12, then sizes and places panes by child index.
 * Finally it reselects the pane that was selected before.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 特殊布局 十三画面，最后一个画面占2*2的面积
    /// </summary>
    public class LayoutThirteen : InternalUnRegualrLayout
    {

        internal LayoutThirteen()
        {
            m_VideoCount = 13;  //画面数量
            LayoutID = "LayoutThirteen"; //自定义布局配置ID
            // Each matrix row n belongs to pane n. Checked against the positions below, its four
            // entries are the panes above, below, left and right, and a pane's own index marks an
            // edge. For example, row 0 {0,4,0,1} has nothing above or to the left, pane 4 below
            // and pane 1 to the right. Row 12 {1,9,4,5} has pane 1 above, pane 9 below, pane 4 to
            // the left and pane 5 to the right.
            LayoutName = "十三画面";  //自定义布局名字
            //方向矩阵

            DirectionMatrix = new Byte[,]  { { 0, 4, 0, 1 }, { 1, 12, 0, 2}, { 2, 12, 1, 3 }, { 3, 5, 2, 3 }, {0, 6, 4 ,12}, {3, 7,12, 5}, {4,8,6,12 }, {5,11,12,7}, {6,8,8,9},{ 12,9,8,10 },{ 12,10,9,11 }, {7,11,10,11 },{1,9,4,5} };
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);
            Control con = container as Control;
            Control c = SelectedControl;
            // Integer division makes the cell size floor(size/4), so the remainder stays blank.
            // For example, an 803-pixel width gives 200-pixel cells and leaves 3 pixels unused on
            // the right.
            int Height = con.Height / 4;
            int Width = con.Width / 4;
            int i = 0;
            con.SuspendLayout();
            //将多余的窗格隐藏
            foreach (Control ctrl in con.Controls)
            {
                Control control = ctrl as Control;
                // Only the first thirteen children by collection index are shown; the rest stay in
                // the collection, hidden. The indexing below assumes at least thirteen children.
                ctrl.Visible = con.Controls.IndexOf(control) >= 0 && con.Controls.IndexOf(control) < 13;
            }
            //先统一设置窗格大小
            for (i = 0; i < m_VideoCount - 1; i++)
            {
                con.Controls[i].Size = new System.Drawing.Size(Width, Height);
            }
            //设置最后一个窗格的大小
            con.Controls[i].Size = new System.Drawing.Size(Width * 2, Height * 2);
            //摆放第一行
            for (i = 0; i < 4; i++)
            {
                con.Controls[i].Location = new System.Drawing.Point(i * Width, 0);
            }
            //设置4号位置
            con.Controls[4].Location = new System.Drawing.Point(0, con.Controls[0].Top + con.Controls[0].Height);
            //设置6号位置
            con.Controls[6].Location = new System.Drawing.Point(0, con.Controls[0].Top + 2 * Height);
            //设置12号位置
            con.Controls[12].Location = new System.Drawing.Point(con.Controls[1].Left, con.Controls[4].Top);
            //设置5号的位置
            con.Controls[5].Location = new System.Drawing.Point(con.Controls[3].Left, con.Controls[12].Top);
            //设置7号的位置
            con.Controls[7].Location = new System.Drawing.Point(con.Controls[3].Left, con.Controls[3].Top + 2 * Height);
            //设置8~11 的位置
            for (i = 8; i < 12; i++)
            {
                // i % 4 maps panes 8 to 11 onto columns 0 to 3 of the bottom row, one cell below
                // pane 6 (at y = 3 * Height).
                con.Controls[i].Location = new System.Drawing.Point(i % 4 * Width, con.Controls[6].Top + Height);
            }
            // Reselects the pane captured before the rearrangement so the selection survives the
            // new layout.
            ActivateControl(c);
            con.ResumeLayout();
            return false;
        }


    }

    /// <summary>
    /// 13画面布局分区注册点
    /// </summary>
    public class LoadLayoutThirteenRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutThirteenRegister.Instance;
        }

        #endregion
    }
}
