/*
 * Base for shapes that occupy a rectangle given by a top-left location and a size, which default
 * to the origin and 100 by 60. Setting Location or Size goes through DoMove or DoResize. These
 * invalidate the old area, store the new value, invalidate the new area and only then raise Move
 * or Resize, so overrides should keep that order. Hit testing, the repaint area and deletion all
 * derive from that rectangle, and both fields are carried through serialization under fixed keys.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using GraphLib.Basic;
using GraphLib.Delegates;
using GraphLib.Interface;

namespace GraphLib.Shapes
{
    /// <summary>
    /// 矩形区域的形状，所有形状的基类
    /// </summary>
    public abstract class Shape : Target, IShape
    {
        /// <summary>
        /// 左上角位置
        /// </summary>
        private PointF mLocation = PointF.Empty;
        /// <summary>
        /// 大小
        /// </summary>
        private SizeF mSize = new SizeF(100F, 60F);

        /// <summary>
        /// 形状移动后发生
        /// </summary>
        public event ShapeMoveEventHandler Move;
        /// <summary>
        /// 形状大小改变后发生
        /// </summary>
        public event ShapeResizeEventHandler Resize;

        public Shape()
        {
        }

        public Shape(IGraphSite site) : base(site)
        {
        }

        public Shape(SerializationInfo info) : base(info)
        {
            // These keys must match the ones written in GetObjectData, because
            // SerializationInfo.GetValue throws when a key is missing.
            mLocation = (PointF)info.GetValue("mLocation", typeof(PointF));
            mSize = (SizeF)info.GetValue("mSize", typeof(SizeF));
        }

        /// <summary>
        /// 获取和设置左上角位置
        /// </summary>
        [Category("Layout")]
        public virtual PointF Location
        {
            get { return mLocation; }
            set { DoMove(value.X, value.Y); }
        }

        /// <summary>
        /// 获取和设置大小
        /// </summary>
        [Category("Layout")]
        public virtual SizeF Size
        {
            get { return mSize; }
            set { DoResize(value.Width, value.Height); }
        }

        /// <summary>
        /// 形状区域
        /// </summary>
        protected internal override RectangleF Rectangle
        {
            get { return new RectangleF(mLocation, mSize); }
        }

        protected internal override RectangleF AfreshRectangle
        {
            get
            {
                // Example: a shape at (10,10) sized 100x60 invalidates (2,2) sized 116x76, which
                // also covers the 3-pixel shadow offset used by ImageShape.
                RectangleF r = Rectangle;
                // 包括跟踪器和阴影
                r.Inflate(8F, 8F);
                return r;
            }
        }

        /// <summary>
        /// 移动形状：先重绘旧区域，再设置位置并重绘新区域
        /// </summary>
        protected virtual void DoMove(float x, float y)
        {
            PointF old = mLocation;
            // Exact float comparison: assigning the current location is a no-op, with no repaint
            // and no Move event.
            if (old.X == x && old.Y == y)
                return;
            // Invalidating before the change clears the old area, otherwise an image of the shape
            // would stay at its previous place.
            Invalidate();
            mLocation = new PointF(x, y);
            Invalidate();
            if (Move != null)
                Move(this, new MoveEventArgs(old, mLocation));
        }

        /// <summary>
        /// 改变形状大小
        /// </summary>
        protected virtual void DoResize(float w, float h)
        {
            SizeF old = mSize;
            // There is no equality check here, so assigning the same size still repaints and
            // raises Resize.
            Invalidate();
            mSize = new SizeF(w, h);
            Invalidate();
            if (Resize != null)
                Resize(this, new ResizeEventArgs(old, mSize));
        }

        public override bool Hit(PointF p)
        {
            // RectangleF.Contains counts the right and bottom edges as outside, so a point exactly
            // on them misses.
            return Rectangle.Contains(p);
        }

        public override bool Hit(RectangleF r)
        {
            // True when the rectangle overlaps or encloses the shape, so a selection box only has
            // to touch a shape.
            return r.IntersectsWith(Rectangle) || r.Contains(Rectangle);
        }

        /// <summary>
        /// 重绘形状所占区域
        /// </summary>
        public override void Invalidate()
        {
            // A repaint is requested only when a site is attached and can refresh, so changes made
            // before the shape is added, or while the control is hidden, draw nothing.
            if (Site != null && Site.CanRefurbish)
                Site.InvalidateRectangle(AfreshRectangle);
        }

        /// <summary>
        /// 从现场中删除形状
        /// </summary>
        public override void Delete()
        {
            // The base deletion runs first, before the site is checked and before handlers get a
            // chance to cancel.
            base.Delete();
            if (Site == null)
                return;
            bool cancel;
            Site.RaiseOnShapeDeleting(out cancel, this);
            if (cancel)
                return;
            // Deselected and repainted while still in the site's collection, so no trace of it
            // remains on screen.
            Selected = false;
            Invalidate();
            // The site is held in a local so that the Deleted notification goes to the same site
            // the shape was removed from.
            IGraphSite site = Site;
            site.Shapes.Remove(this);
            site.RaiseOnShapeDeleted(this);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written under the same keys that the serialization constructor reads.
            info.AddValue("mLocation", mLocation, typeof(PointF));
            info.AddValue("mSize", mSize, typeof(SizeF));
        }
    }
}
