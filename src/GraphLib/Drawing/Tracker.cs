/*
 * Draws the selection marker for a selected element: a dotted frame with eight square grips placed
 * at the corners and edge midpoints. It also provides hit testing for those grips. The frame
 * always follows the target's current rectangle. It also supplies the cursor used over a selected
 * element.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GraphLib.Basic;

namespace GraphLib.Drawing
{
    /// <summary>
    /// 跟踪器：选中的图元四周的虚线框和八个控制点
    /// </summary>
    public class Tracker
    {
        /// <summary>
        /// 控制点的边长
        /// </summary>
        public const float GripSize = 6F;

        private Target mTarget;

        public Tracker(Target target)
        {
            mTarget = target;
        }

        /// <summary>
        /// 被跟踪的图元
        /// </summary>
        public Target Target
        {
            get { return mTarget; }
        }

        /// <summary>
        /// 跟踪区域，随图元区域变化
        /// </summary>
        public RectangleF Rectangle
        {
            // The rectangle is read from the target on every call, so the tracker needs no update
            // when the element moves.
            get { return mTarget.Rectangle; }
        }

        /// <summary>
        /// 包括控制点在内的重绘区域
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                RectangleF r = Rectangle;
                // Inflate grows each side by GripSize. A rectangle of (10,20,100,50) becomes
                // (4,14,112,62), which covers the half-grips that stick outside the frame.
                r.Inflate(GripSize, GripSize);
                return r;
            }
        }

        /// <summary>
        /// 获取坐标点所在的控制点，不在控制点上时返回0
        /// </summary>
        public SizeLocation Hit(PointF p)
        {
            // Grips are tested in this fixed order and the first match wins. This only matters
            // when the rectangle is so small that grips overlap.
            foreach (SizeLocation l in new SizeLocation[] { SizeLocation.LTop, SizeLocation.Top, SizeLocation.RTop, SizeLocation.Left,
                SizeLocation.Right, SizeLocation.LBottom, SizeLocation.Bottom, SizeLocation.RBottom })
            {
                if (GetGrip(l).Contains(p))
                    return l;
            }
            // 0 is the "no grip" result, distinct from every listed location.
            return 0;
        }

        private RectangleF GetGrip(SizeLocation l)
        {
            RectangleF r = Rectangle;
            // Each grip starts at the top-left corner and moves to the horizontal or vertical
            // midpoint, or to the right or bottom edge, depending on which side it names.
            float x = r.Left, y = r.Top;
            if (l == SizeLocation.Top || l == SizeLocation.Bottom) x = r.Left + r.Width / 2;
            if (l == SizeLocation.RTop || l == SizeLocation.Right || l == SizeLocation.RBottom) x = r.Right;
            if (l == SizeLocation.Left || l == SizeLocation.Right) y = r.Top + r.Height / 2;
            if (l == SizeLocation.LBottom || l == SizeLocation.Bottom || l == SizeLocation.RBottom) y = r.Bottom;
            // The grip is centered on the point. For a rectangle of (10,20,100,50), the Top grip
            // is centered at (60,20) and spans (57,17) to (63,23).
            return new RectangleF(x - GripSize / 2, y - GripSize / 2, GripSize, GripSize);
        }

        /// <summary>
        /// 绘制跟踪器
        /// </summary>
        public void Paint(Graphics g)
        {
            RectangleF r = Rectangle;
            using (Pen pen = new Pen(Color.Black, 1F))
            {
                pen.DashStyle = DashStyle.Dot;
                g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            }
            foreach (SizeLocation l in new SizeLocation[] { SizeLocation.LTop, SizeLocation.Top, SizeLocation.RTop, SizeLocation.Left,
                SizeLocation.Right, SizeLocation.LBottom, SizeLocation.Bottom, SizeLocation.RBottom })
            {
                RectangleF grip = GetGrip(l);
                // Each grip is filled white before its outline is drawn, so the dotted frame does
                // not show through it.
                g.FillRectangle(Brushes.White, grip);
                g.DrawRectangle(Pens.Black, grip.X, grip.Y, grip.Width, grip.Height);
            }
        }
    }

    /// <summary>
    /// 图元使用的鼠标光标
    /// </summary>
    public static class MouseCursors
    {
        /// <summary>
        /// 鼠标在选中的图元上时的光标
        /// </summary>
        public static Cursor Select
        {
            get { return Cursors.SizeAll; }
        }
    }
}
