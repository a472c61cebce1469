using System;
using System.Windows.Forms;
using System.Drawing;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 特殊布局 9画面，第一画面占4*3宫格中2*2的面积，其余画面各占1*1的面积
    /// </summary>
    public class LayoutWideNine : InternalUnRegualrLayout
    {
        internal LayoutWideNine()
        {
            m_VideoCount = 9;  //画面数量

            // Row n belongs to pane n and, matching the positions in Layout, lists the panes
            // above, below, left and right, with a pane's own index at an edge. For example, row 2
            // {0,2,1,7} has pane 0 above, nothing below, pane 1 to the left and pane 7 to the
            // right.
            DirectionMatrix = new Byte[,] { { 0, 1, 0, 5 }, { 0, 1, 1, 2 }, { 0, 2, 1, 7 }, { 3, 5, 0, 4 }, 
                                            { 4, 6, 3, 4 }, { 3, 7, 0, 6 }, { 4, 8, 5, 6 }, { 5, 7, 2, 8 }, 
                                            { 6, 8, 7, 8 } };
            LayoutID = "LayoutWideNine";
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);
            Control con = container as Control;
            Control c = SelectedControl;
            // The container is cut into 4 columns and 3 rows. Pane 0 takes the top-left 2-by-2
            // block, and panes 1 and 2 take the bottom-left cells.
            int Width = con.Width / 4;
            int Height = con.Height / 3;
            Size size = new Size(Width, Height);
            con.SuspendLayout();
            //将多余的窗格隐藏
            foreach (Control ctrl in con.Controls)
            {
                Control control = ctrl as Control;
                ctrl.Visible = con.Controls.IndexOf(control) >= 0 && con.Controls.IndexOf(control) < Count;
            }


            con.Controls[0].Location = new Point(0, 0);
            // Pane 0 gets its size before panes 1 and 2 read its Bottom. The right-hand columns
            // below also start at its Right.
            con.Controls[0].Size = new Size(Width * 2, Height * 2);
            //第二画面紧跟在第一画面的下面
            con.Controls[1].Location = new Point(con.Controls[0].Left, con.Controls[0].Bottom);
            con.Controls[1].Size = new Size(Width, Height);

            //第三画面紧跟在第二画面的右侧
            con.Controls[2].Location = new Point(con.Controls[1].Right, con.Controls[1].Top);
            con.Controls[2].Size = new Size(Width, Height);

            //其余画面在第一画面右侧按两列排列,从3开始
            {
                // num is the column count of the right-hand block and begin is the first pane
                // placed there. top counts the rows started so far.
                int num = 2, begin = 3, top = 0, i = 0;
                Point location = new Point(0, 0);

                for (i = begin, top = 0; i < Count; i++)
                {
                    //统一大小
                    Control tempCtrl = con.Controls[i];
                    tempCtrl.Size = size;
                    //判断当前点的横坐标
                    location.X = con.Controls[0].Right + (i - begin) % num * tempCtrl.Width;
                    //当前点是否需要换行
                    if ((i - begin) % num == 0)
                    {
                        // A new row starts at every even offset from begin, so pane 3 opens row 1,
                        // pane 5 opens row 2 and pane 7 opens row 3.
                        top++;
                    }
                    //当前点的纵坐标
                    location.Y = (top - 1) * tempCtrl.Height;

                    tempCtrl.Location = location;
                }
            }
            con.ResumeLayout();
            ActivateControl(c);
            return false;
        }
    }

    /// <summary>
    /// 九画面特殊布局分区注册
    /// </summary>
    public class LoadLayoutWideNineRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutWideNineRegister.Instance;
        }

        #endregion
    }
}
