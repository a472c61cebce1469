/*
 * Holds the graph's data: shapes stored in drawing order, where a later shape is drawn above an
 * earlier one, plus the current selection. It handles z-ordering, hit testing and selection.
 * Selection changes attach or remove a Tracker on the target, repaint through the site and raise
 * the site's selection-change event.
 */
using System.Drawing;
using GraphLib.Basic;
using GraphLib.Collections;
using GraphLib.Delegates;
using GraphLib.Drawing;
using GraphLib.Interface;
using GraphLib.Shapes;

namespace GraphLib
{
    /// <summary>
    /// 图形现场的数据模型：形状集合（绘制顺序，最后的在最上面）和选中集合
    /// </summary>
    public class GraphAbstract
    {
        private IGraphSite mSite;
        private ShapeCollection mShapes = new ShapeCollection();
        private ShapeSelection mSelection = new ShapeSelection();

        public GraphAbstract(IGraphSite site)
        {
            mSite = site;
        }

        /// <summary>
        /// 所有形状
        /// </summary>
        public ShapeCollection Shapes
        {
            get { return mShapes; }
        }

        /// <summary>
        /// 当前选择
        /// </summary>
        public ISelection Selection
        {
            get { return mSelection; }
        }

        /// <summary>
        /// 将图元移到最上层
        /// </summary>
        public void BringToFront(Target target)
        {
            Shape shape = target as Shape;
            // A shape that is not in the collection makes Remove return false, so nothing happens.
            if (shape != null && mShapes.Remove(shape))
            {
                mShapes.Add(shape);
                shape.Invalidate();
            }
        }

        /// <summary>
        /// 将图元移到最下层
        /// </summary>
        public void SendToBack(Target target)
        {
            Shape shape = target as Shape;
            if (shape != null && mShapes.Remove(shape))
            {
                // Index 0 is drawn first, so the shape ends up beneath all the others.
                mShapes.Insert(0, shape);
                shape.Invalidate();
            }
        }

        /// <summary>
        /// 选中图元
        /// </summary>
        public void Selected(Target target)
        {
            // Null or already-selected targets are ignored, so the event never fires twice for one
            // selection.
            if (target == null || target.Selected)
                return;
            Shape shape = target as Shape;
            if (shape != null && !mSelection.Shapes.Contains(shape))
                mSelection.Shapes.Add(shape);
            // The Tracker is attached before Invalidate so that the repainted area includes the
            // grips.
            target.Tracker = new Tracker(target);
            target.SetSelected(true);
            Invalidate(target);
            mSite.RaiseOnChangeSelect(new SelectChangeEventArgs(target, SelectType.Select));
        }

        /// <summary>
        /// 取消图元的选中
        /// </summary>
        public void Deselect(Target target)
        {
            // Targets that are null or not selected are skipped, so the event is raised only for a
            // real change.
            if (target == null || !target.Selected)
                return;
            Shape shape = target as Shape;
            if (shape != null)
                mSelection.Shapes.Remove(shape);
            // The area is invalidated while the Tracker is still attached, so the grips are erased
            // along with the frame.
            Invalidate(target);
            target.Tracker = null;
            target.SetSelected(false);
            mSite.RaiseOnChangeSelect(new SelectChangeEventArgs(target, SelectType.Deselect));
        }

        /// <summary>
        /// 取消所有选中
        /// </summary>
        public void DeselectAll()
        {
            // Deselecting the last shape removes it from the selection, so the count falls by one
            // on each pass.
            while (mSelection.Shapes.Count > 0)
                Deselect(mSelection.Shapes[mSelection.Shapes.Count - 1]);
        }

        /// <summary>
        /// 选中区域内的所有形状
        /// </summary>
        public void SelectInRectangle(RectangleF r)
        {
            // The loop runs over a snapshot, so handlers of the selection event can change the
            // collection safely.
            foreach (Shape shape in mShapes.ToArray())
                if (shape.Hit(r))
                    Selected(shape);
        }

        /// <summary>
        /// 获取坐标点上最上层的形状
        /// </summary>
        public Shape HitShape(PointF p)
        {
            // The search runs from the end, so the topmost shape wins when shapes overlap.
            for (int i = mShapes.Count - 1; i >= 0; i--)
                if (mShapes[i].Hit(p))
                    return mShapes[i];
            return null;
        }

        private void Invalidate(Target target)
        {
            // While a target is selected, the repaint area is the tracker bounds with its grips;
            // otherwise it is just the element's rectangle.
            RectangleF r = target.Tracker != null ? target.Tracker.Bounds : target.Rectangle;
            mSite.InvalidateRectangle(r);
        }

        /// <summary>
        /// 选中的形状
        /// </summary>
        private class ShapeSelection : ISelection
        {
            private ShapeCollection mShapes = new ShapeCollection();

            public bool Empty
            {
                get { return mShapes.Count == 0; }
            }

            public ShapeCollection Shapes
            {
                get { return mShapes; }
            }

            /// <summary>
            /// The interface exposes the same collection as an IArray, so outside callers see the
            /// live selection.
            /// </summary>
            IArray<Shape> ISelection.Shapes
            {
                get { return mShapes; }
            }
        }
    }
}
