/*
 * Splits one screen into n wall units and lays them out in a grid that fills the control. The
 * constructor gives unit i the i-th decode channel of the screen's output channel when that
 * channel exists. OnLayout recomputes the grid every time the control is laid out.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 分割后的屏：n 个子单元按 行=√n（取整）、列=n/行 的网格排列，每个子单元对应屏输出通道的一个解码通道。
    /// </summary>
    public class ScreenUnitContainer : UserControl
    {
        private int m_Count;

        public ScreenUnitContainer(int n, SingleScreen s) : this(n, s, ScreenWallUnitManager.DefaultContextMenuPath)
        {
        }

        public ScreenUnitContainer(int n, SingleScreen s, string contextMenuPath)
        {
            m_Count = n;
            this.SuspendLayout();
            for (int i = 0; i < n; i++)
            {
                ScreenWallUnit unit = new ScreenWallUnit(s.Owner);
                unit.Screen = s;
                // Units beyond the number of decode channels get no decode channel. So do all
                // units when the screen has no output channel.
                if (s.OutputChannel != null && i < s.OutputChannel.DecodeChannels.Count)
                {
                    unit.DecodeChannel = s.OutputChannel.DecodeChannels[i];
                }
                ScreenWallUnitManager.InitUnit(unit, contextMenuPath);
                this.Controls.Add(unit);
            }
            this.ResumeLayout(false);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (m_Count < 1)
            {
                return;
            }
            // Example: n = 5 gives rows 2 and cols (5+1)/2 = 3, so the last cell of the second row
            // stays empty; n = 3 gives rows 1 and cols 3.
            int rows = Math.Max(1, (int)Math.Sqrt(m_Count));
            int cols = (m_Count + rows - 1) / rows;
            // Integer division can leave a few unused pixels at the right and bottom edges.
            int w = this.ClientSize.Width / cols;
            int h = this.ClientSize.Height / rows;
            for (int i = 0; i < this.Controls.Count; i++)
            {
                this.Controls[i].Bounds = new System.Drawing.Rectangle((i % cols) * w, (i / cols) * h, w, h);
            }
        }
    }
}
