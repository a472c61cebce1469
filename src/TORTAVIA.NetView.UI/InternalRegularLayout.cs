/*
 * Lays out a container's children as a fixed grid of rows by columns with equal-sized panes, and
 * moves the selection within that grid. The constructor sets Count to rows times columns, so
 * RealList and the visible panes cover the first that many children. Layout sizes and places those
 * children and hides the rest. The navigation methods turn the selected child's index in RealList
 * into a row and column, step one cell with clamping at the edges, and select the owner's child at
 * the resulting index.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;
using System.Drawing;
using TORTAVIA.NetView.Module.Properties;

namespace TORTAVIA.NetView.UI
{
    public class InternalRegularLayout : AbstractLayoutEngine
    {
        /// <summary>
        /// 行数
        /// </summary>
        private byte m_Row;
        /// <summary>
        /// 列数
        /// </summary>
        private byte m_Col;
        /// <summary>
        /// 获得布局行数
        /// </summary>
        public byte RowCount { get { return m_Row; } }
        /// <summary>
        /// 获得布局列数
        /// </summary>
        public byte ColCount { get { return m_Col; } }
        /// <summary>
        /// 概要:创建布局控制器
        /// </summary>
        /// <param name="row">创建的行数</param>
        /// <param name="col">创建的列数</param>
        public InternalRegularLayout(byte row, byte col)
        {
            // A byte cannot be negative, so this rejects zero, which would make Layout divide by
            // zero.
            if (row <= 0 || col <= 0) { throw new Exception(ResourceStrings.RowColMax0); }
            m_Row = row;
            m_Col = col;
            // Example: 3 rows by 5 columns gives Count 15.
            m_VideoCount = m_Row * m_Col;
        }
        #region ILayout 成员
        /// <summary>
        /// 布局引擎,设置内部控件特性
        /// </summary>
        /// <param name="container">布局容器</param>
        /// <param name="layoutEventArgs">布局事件参数</param>
        /// <returns></returns>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);//设置布局方式
            // When the owner is a ViewPlayManager with IsRaiseEvents false, arranging is skipped,
            // after the base call has already updated Owner and RealList.
            if (m_Owner is ViewPlayManager && !(m_Owner as ViewPlayManager).IsRaiseEvents) { return false; }
            Control Con = container as Control;
            Control selectedControl = SelectedControl;
            // Integer division: a 1000x600 container with 3 rows and 5 columns gives 200x200
            // panes. Any leftover pixels stay empty at the right and bottom.
            Size SizeX = new System.Drawing.Size(Con.Width / m_Col, Con.Height / m_Row);
            Point OriginY = new Point();
            Control Xcon = null;
            Con.SuspendLayout();
            int i = 0;
            int row = 0;
            for (i = 0; i < Con.Controls.Count; i++)
            {
                Xcon = Con.Controls[i];
                Xcon.Size = SizeX;
                // Example with 5 columns: index 7 is column 2, and row was incremented at indexes
                // 0 and 5, so row is 2 and Y is one pane height. The pane lands at (2*width,
                // height).
                OriginY.X = (i % m_Col) * Xcon.Width;
                if (i % m_Col == 0) { row++; }
                OriginY.Y = (row - 1) * Xcon.Height;
                Xcon.Location = OriginY;
                // Stops after the last grid slot. Children beyond it keep their old bounds and are
                // hidden by the next loop.
                if (i == (m_Col * m_Row - 1))
                {
                    break;
                }
            }
            for (i = 0; i < Con.Controls.Count; i++)
            {
                Con.Controls[i].Visible = i < (m_Col * m_Row);
            }
            // Reselects the control that was selected before resizing, or the first child if that
            // control is now hidden.
            ActivateControl(selectedControl);
            Con.ResumeLayout();
            return false;
        }
        #endregion
        /// <summary>
        /// 当前选中项
        /// </summary>
        private int cIndex
        {
            get
            {
                // Falls back to index 0 when nothing is selected or the selection is not in
                // RealList.
                if (SelectedControl == null) { return 0; }
                int index = RealList.IndexOf(SelectedControl);
                return index < 0 ? 0 : index;
            }
        }
        #region ILayout 成员
        /// <summary>
        /// 获得下一个有效控件
        /// </summary>
        public override void Next()
        {
            // Wraps around: in a 3x5 grid, index 14 goes to 0.
            int cindex = (cIndex + 1) % (m_Col * m_Row);
            this.Owner.Controls[cindex].Select();
        }
        /// <summary>
        /// 上一个 
        /// </summary>
        public override void Up()
        {
            if (Owner.Controls.Count == 0) { return; }
            // Example with 5 columns: index 7 is row 1, column 2, so Up selects index 2. From the
            // top row, row clamps to 0 and the selection stays put.
            int row = cIndex / m_Col - 1;
            row = row >= 0 ? row : 0;
            int col = cIndex % m_Col;
            int newIndex = row * m_Col + col;
            this.Owner.Controls[newIndex].Select();
        }
        /// <summary>
        /// 下一个
        /// </summary>
        public override void Down()
        {
            if (Owner.Controls.Count == 0) { return; }
            // Down clamps at the last row. In a 3x5 grid, index 12 (row 2, column 2) stays at 12.
            int row = cIndex / m_Col + 1;
            row = row < m_Row ? row : m_Row - 1;
            int col = cIndex % m_Col;
            int newIndex = row * m_Col + col;
            this.Owner.Controls[newIndex].Select();
        }
        /// <summary>
        /// 左边
        /// </summary>
        public override void Left()
        {
            if (Owner.Controls.Count == 0) { return; }
            // Left stops at column 0 instead of wrapping to the previous row.
            int row = cIndex / m_Col;
            int col = cIndex % m_Col - 1;
            col = col >= 0 ? col : 0;
            int newIndex = row * m_Col + col;
            this.Owner.Controls[newIndex].Select();
        }
        /// <summary>
        /// 右边
        /// </summary>
        public override void Right()
        {
            if (Owner.Controls.Count == 0) { return; }
            int row = cIndex / m_Col;
            // Right stops at the last column. In a 5-column grid, index 4 stays at 4.
            int col = cIndex % m_Col + 1;
            col = col < m_Col ? col : m_Col - 1;
            int newIndex = row * m_Col + col;
            this.Owner.Controls[newIndex].Select();
        }
        #endregion
    }
}
