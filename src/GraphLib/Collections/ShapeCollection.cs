/*
 * Adds area queries over a list of shapes, each based on the shape's Rectangle. One query tests
 * whether a point lies in any shape. Another collects a region's overlaps with every other shape.
 * A third builds the list minus the members of another list.
 */
using GraphLib.Interface;
using GraphLib.Shapes;
using System.Collections.Generic;
using System.Drawing;

namespace GraphLib.Collections
{
    /// <summary>
    /// Shape集合
    /// </summary>
    public class ShapeCollection: List<Shape>,IArray<Shape>
    {
        /// <summary>
        /// 判断traceArr上是否包含指定点
        /// </summary>
        /// <param name="p">观察点</param>
        /// <returns>包含要求返回true,否则返回false</returns>
        public bool ContainPoint(PointF p)
        {
            if (this == null)
                return false;
            // This scans in order and stops at the first hit. RectangleF.Contains includes the
            // left and top edges but not the right and bottom, so (0,0,10,10) contains (0,0) but
            // not (10,5).
            foreach (Shape trace in this)
                if (trace.Rectangle.Contains(p))
                    return true;
            return false;
        }
        /// <summary>
        /// 计算traceArr上与rect的交叠区域集
        /// </summary>
        /// <param name="rec">交叠矩形区域</param>
        /// <returns>交叠矩形区域集(size>=0)</returns>
        public List<RectangleF> Intersect(RectangleF rec)
        {
            // An empty rectangle argument returns null, not an empty list.
            if (this == null || rec == RectangleF.Empty)
                return null;

            List<RectangleF> arr = new List<RectangleF>();

            foreach (Shape trace in this)
            {
                // A shape whose bounds equal rec is skipped, so querying with a shape's own
                // rectangle does not report that shape.
                if (trace.Rectangle.Equals(rec))
                    continue;

                // RectangleF.Intersect returns Empty when there is no overlap. Example:
                // (0,0,10,10) and (5,5,10,10) give (5,5,5,5).
                RectangleF rec1 = RectangleF.Intersect(trace.Rectangle, rec);
                if (rec1 != RectangleF.Empty)
                {
                    arr.Add(rec1);
                }
            }

            return arr;
        }

        /// <summary>
        /// 从当前集合中移除shapeArr中包含的元素
        /// </summary>
        public ShapeCollection Except(ShapeCollection shapeArr)
        {
            // Passing this same collection returns null. A null or empty argument returns this
            // collection itself, not a copy.
            if (this == null || this == shapeArr)
                return null;
            if (shapeArr == null || shapeArr.Count < 1)
                return this;
            // A new collection keeps the original order and uses List.Contains, which compares
            // with Shape's Equals.
            ShapeCollection shapes = new ShapeCollection();
            foreach (Shape shape in this)
            {
                if (!shapeArr.Contains(shape))
                {
                    shapes.Add(shape);
                }
            }
            return shapes;
        }
    }
}
