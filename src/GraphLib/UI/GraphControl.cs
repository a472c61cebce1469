/*
 * Windows Forms control that holds shapes in a GraphAbstract model, paints them with double
 * buffering, and acts as their IGraphSite, so shapes can request repaints and raise add and delete
 * events through it. Mouse input first updates the shape under the pointer through HitHover. When
 * the control is not locked, it then changes the selection and drags all selected shapes, and
 * finally it forwards the event to that shape. Keyboard input goes to every selected shape, and
 * drag-and-drop is routed to the shape under the drop point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GraphLib.Collections;
using GraphLib.Configuration;
using GraphLib.Delegates;
using GraphLib.Interface;
using GraphLib.Shapes;

namespace GraphLib.UI
{
    /// <summary>
    /// 图形现场控件：绘制形状，跟踪鼠标所在的形状，转发鼠标和拖放事件给形状。
    /// 未锁定时可以用鼠标选择（按 Ctrl 多选）和拖动形状；锁定时选择由使用者控制。
    /// </summary>
    public class GraphControl : Control, IGraphSite
    {
        private GraphAbstract mAbstract;
        private GraphObjectsLibraryCollection mLibraries = new GraphObjectsLibraryCollection();
        private Image mBackForeImage;
        private bool mLocked;
        /// <summary>
        /// Shape last found under the pointer; set by HitHover and reset when that shape is
        /// deleted. Mouse events are forwarded to it.
        /// </summary>
        private Shape mHitShape;
        private ToolTip mToolTip = new ToolTip();
        /// <summary>
        /// Cached so SetToolTip calls the ToolTip only when the text actually changes.
        /// </summary>
        private string mToolTipText = "";
        /// <summary>
        /// 未锁定时拖动形状的上一个鼠标位置
        /// </summary>
        private Point mDragPoint = Point.Empty;
        /// <summary>
        /// True from a left-button press that leaves the hit shape selected until the next
        /// mouse-up, and only while unlocked.
        /// </summary>
        private bool mDragging;

        /// <summary>
        /// 选择改变时发生
        /// </summary>
        public event SecectChangeEventHandler SecectChange;
        /// <summary>
        /// 添加形状前发生，可以取消
        /// </summary>
        public event ShapeAskEventHandler ShapeAdding;
        /// <summary>
        /// 添加形状后发生
        /// </summary>
        public event ShapeEventHandler ShapeAdded;
        /// <summary>
        /// 删除形状前发生，可以取消
        /// </summary>
        public event ShapeAskEventHandler ShapeDeleting;
        /// <summary>
        /// 删除形状后发生
        /// </summary>
        public event ShapeEventHandler ShapeDeleted;

        public GraphControl()
        {
            // The model is created with this control as its site before any shape can be added.
            mAbstract = new GraphAbstract(this);
            // Double buffering with all painting done in WM_PAINT avoids flicker from the many
            // small invalidations shapes make, and Selectable lets the control take focus so key
            // events reach selected shapes.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            AllowDrop = true;
        }

        #region 属性
        /// <summary>
        /// 数据模型
        /// </summary>
        [Browsable(false)]
        public GraphAbstract Abstract
        {
            get { return mAbstract; }
        }

        /// <summary>
        /// 所有形状
        /// </summary>
        [Browsable(false)]
        public ShapeCollection Shapes
        {
            get { return mAbstract.Shapes; }
        }

        /// <summary>
        /// 当前选择
        /// </summary>
        [Browsable(false)]
        public ISelection Selection
        {
            get { return mAbstract.Selection; }
        }

        /// <summary>
        /// 鼠标最近所在的形状，没有时为空
        /// </summary>
        [Browsable(false)]
        public Shape HitShape
        {
            get { return mHitShape; }
        }

        /// <summary>
        /// 是否锁定（锁定后不能用鼠标选择和移动形状）
        /// </summary>
        [DefaultValue(false)]
        public bool Locked
        {
            get { return mLocked; }
            // Affects only later mouse handling and tracker painting; the current selection is
            // kept and nothing is repainted.
            set { mLocked = value; }
        }

        /// <summary>
        /// 背景图片，拉伸到整个控件
        /// </summary>
        [DefaultValue(null)]
        public Image BackForeImage
        {
            get { return mBackForeImage; }
            set
            {
                mBackForeImage = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public GraphObjectsLibraryCollection Libraries
        {
            get { return mLibraries; }
        }

        /// <summary>
        /// 控件已创建且可见时才需要重绘
        /// </summary>
        [Browsable(false)]
        public bool CanRefurbish
        {
            // Shapes check this before invalidating, so no repaint is requested before the handle
            // exists or while the control is hidden.
            get { return IsHandleCreated && Visible; }
        }
        #endregion

        #region 形状
        /// <summary>
        /// 在指定位置以指定大小添加形状
        /// </summary>
        public void AddShape(Shape shape, PointF location, SizeF size)
        {
            bool cancel;
            RaiseOnShapeAdding(out cancel);
            if (cancel)
                return;
            // Location and Size are applied before Site is set, so a shape without a site does not
            // repaint here; the single Invalidate at the end draws it once at its final place.
            shape.Location = location;
            shape.Size = size;
            shape.Site = this;
            Shapes.Add(shape);
            RaiseOnShapeAdded(shape);
            shape.Invalidate();
        }

        /// <summary>
        /// 更新鼠标所在的形状：离开旧形状、进入新形状
        /// </summary>
        public void HitHover(PointF p)
        {
            // A null result means empty space: the previous shape gets its leave call and no shape
            // enters.
            Shape shape = mAbstract.HitShape(p);
            if (shape != mHitShape)
            {
                Shape old = mHitShape;
                mHitShape = shape;
                // Leave is skipped for a shape whose Site is no longer this control.
                if (old != null && old.Site == this)
                    old.DoMouseLeave();
                if (shape != null)
                    shape.DoMouseEnter();
            }
        }
        #endregion

        #region 绘制
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The background image is stretched over the client area and drawn before the shapes,
            // so shapes cover it.
            if (mBackForeImage != null)
                g.DrawImage(mBackForeImage, ClientRectangle);
            // Shapes are painted from a copy in collection order, so later shapes cover earlier
            // ones.
            foreach (Shape shape in Shapes.ToArray())
            {
                // Only shapes whose repaint area, converted with Rectangle.Ceiling, meets the
                // invalidated region are drawn, so moving one shape redraws just the shapes around
                // its old and new areas.
                if (e.ClipRectangle.IntersectsWith(Rectangle.Ceiling(shape.AfreshRectangle)))
                    shape.Paint(g);
            }
            // Trackers are drawn in a second pass after all shapes so no shape covers another's
            // handles, and they are not drawn at all while locked.
            if (!mLocked)
            {
                foreach (Shape shape in Shapes.ToArray())
                    if (shape.Tracker != null)
                        shape.Tracker.Paint(g);
            }
        }

        public void InvalidateRectangle(Rectangle rect)
        {
            Invalidate(rect);
        }

        public void InvalidateRectangle(RectangleF rect)
        {
            // The one-pixel margin absorbs Rectangle.Ceiling rounding X, Y, width and height up
            // separately: (2.5,2.5,10,10) becomes (1.5,1.5,12,12) and then (2,2,12,12), which
            // still covers 2.5 to 12.5.
            Invalidate(Rectangle.Ceiling(new RectangleF(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2)));
        }

        public void SetToolTip(string tip)
        {
            // Null is treated as empty, so the comparison with the cached text is the same either
            // way.
            if (tip == null)
                tip = "";
            if (tip != mToolTipText)
            {
                mToolTipText = tip;
                mToolTip.SetToolTip(this, tip);
            }
        }
        #endregion

        #region 鼠标
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus comes first so later key events reach the selected shapes.
            Focus();
            // Hover is refreshed at the press point, because the pointer may have got there
            // without a move event.
            HitHover(e.Location);
            if (!mLocked)
            {
                if (mHitShape == null)
                {
                    mAbstract.DeselectAll();
                }
                else
                {
                    // Selection rules: a plain click on an unselected shape replaces the
                    // selection, a Ctrl-click toggles the shape, and a plain click on a selected
                    // shape keeps the whole selection so a group can be dragged.
                    if (!mHitShape.Selected && (ModifierKeys & Keys.Control) == 0)
                        mAbstract.DeselectAll();
                    if ((ModifierKeys & Keys.Control) != 0 && mHitShape.Selected)
                        mHitShape.Selected = false;
                    else
                        mHitShape.Selected = true;
                    // A Ctrl-click that deselected the shape does not start a drag, and neither
                    // does a non-left button.
                    mDragging = e.Button == MouseButtons.Left && mHitShape.Selected;
                    mDragPoint = e.Location;
                }
            }
            // The shape receives the press even when locked, after any selection change.
            if (mHitShape != null)
                mHitShape.DoMouseDown(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mDragging && !mLocked && e.Button == MouseButtons.Left)
            {
                // Every selected shape moves by the delta since the last event: the pointer going
                // from (50,40) to (53,38) shifts each one by (3,-2). mDragPoint then takes the new
                // point so deltas are not added twice.
                foreach (Shape shape in Selection.Shapes)
                    shape.Location = new PointF(shape.Location.X + e.X - mDragPoint.X, shape.Location.Y + e.Y - mDragPoint.Y);
                mDragPoint = e.Location;
            }
            else
            {
                // Hover is not updated during a drag, so mouse events keep going to the shape that
                // was pressed.
                HitHover(e.Location);
            }
            if (mHitShape != null)
            {
                // The hit shape chooses the cursor for the point; over empty space the default
                // cursor is restored.
                Cursor = mHitShape.GetCursor(e.Location);
                mHitShape.DoMouseMove(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            }
            else
                Cursor = Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any button release ends a drag.
            mDragging = false;
            if (mHitShape != null)
                mHitShape.DoMouseUp(e.Button, e.Clicks, e.X, e.Y, e.Delta);
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // HitShape stays: the context-menu commands opened over a shape read it after the mouse
            // has left the control for the menu.
            if (mHitShape != null)
                mHitShape.DoMouseLeave();
            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (mHitShape != null)
                mHitShape.DoClick(e);
            base.OnClick(e);
        }
        #endregion

        #region 键盘
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Every selected shape receives the key, not only the hit shape; the same holds for
            // key press and key up.
            foreach (Shape shape in Selection.Shapes)
                shape.DoKeyDown(e);
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            foreach (Shape shape in Selection.Shapes)
                shape.DoKeyPress(e);
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            foreach (Shape shape in Selection.Shapes)
                shape.DoKeyUp(e);
            base.OnKeyUp(e);
        }
        #endregion

        #region 拖放
        /// <summary>
        /// 拖放的坐标是屏幕坐标
        /// </summary>
        private Shape DragTarget(DragEventArgs e)
        {
            Point p = PointToClient(new Point(e.X, e.Y));
            return mAbstract.HitShape(p);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            // Entering is handled like a move, so the target and effect are set from the first
            // drag event.
            OnDragOver(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            Shape shape = DragTarget(drgevent);
            // All other shapes lose their drag flag, so at most one shape is marked at a time.
            foreach (Shape s in Shapes)
                if (s != shape)
                    s.DragEntered = false;
            if (shape == null)
            {
                // Over empty space the drop is refused.
                drgevent.Effect = DragDropEffects.None;
                return;
            }
            // 形状决定是否接受拖放
            shape.DragEntered = true;
            // Called on every drag-over event, not only when the pointer first reaches the shape.
            shape.DoDragEnter(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            foreach (Shape s in Shapes)
                s.DragEntered = false;
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            Shape shape = DragTarget(drgevent);
            // Flags are cleared before the drop is handed to the shape under the drop point; a
            // drop on empty space does nothing.
            foreach (Shape s in Shapes)
                s.DragEntered = false;
            if (shape != null)
                shape.DoDragDrop(drgevent);
        }
        #endregion

        #region IGraphSite 事件
        public void RaiseOnChangeSelect(SelectChangeEventArgs e)
        {
            if (SecectChange != null)
                SecectChange(this, e);
        }

        public void RaiseOnShapeAdding(out bool Cancel)
        {
            Cancel = false;
            if (ShapeAdding != null)
            {
                // Adding handlers get a null shape, because the shape being added is not passed
                // in.
                ShapeCancelEventArgs e = new ShapeCancelEventArgs(null);
                ShapeAdding(this, e);
                // All handlers share one args object, so its Cancel value after the last handler
                // decides.
                Cancel = e.Cancel;
            }
        }

        public void RaiseOnShapeAdded(Shape shape)
        {
            if (ShapeAdded != null)
                ShapeAdded(this, new ShapeEventArgs(shape));
        }

        public void RaiseOnShapeDeleting(out bool Cancel, Shape shape)
        {
            Cancel = false;
            if (ShapeDeleting != null)
            {
                ShapeCancelEventArgs e = new ShapeCancelEventArgs(shape);
                ShapeDeleting(this, e);
                Cancel = e.Cancel;
            }
        }

        public void RaiseOnShapeDeleted(Shape shape)
        {
            // Clearing the hit shape stops later mouse events from reaching a deleted shape.
            if (mHitShape == shape)
                mHitShape = null;
            if (ShapeDeleted != null)
                ShapeDeleted(this, new ShapeEventArgs(shape));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The tooltip belongs to this control and is released only on explicit disposal.
            if (disposing)
                mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
