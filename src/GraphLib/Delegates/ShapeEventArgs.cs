/*
 * Defines the event argument types for graph shapes: a plain shape notice, a cancellable one, a
 * draw notice that carries the Graphics, and move and resize notices that carry the old and new
 * values. Each one is set through its constructor and read-only afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GraphLib.Shapes;

namespace GraphLib.Delegates
{
    /// <summary>
    /// 形状事件参数
    /// </summary>
    public class ShapeEventArgs : EventArgs
    {
        private Shape mShape;

        public ShapeEventArgs(Shape shape)
        {
            mShape = shape;
        }

        public Shape Shape
        {
            get { return mShape; }
        }
    }

    /// <summary>
    /// 可取消的形状事件参数
    /// </summary>
    public class ShapeCancelEventArgs : CancelEventArgs
    {
        private Shape mShape;

        public ShapeCancelEventArgs(Shape shape)
        {
            mShape = shape;
        }

        public Shape Shape
        {
            get { return mShape; }
        }
    }

    /// <summary>
    /// 形状绘制事件参数
    /// </summary>
    public class ShapeDrawEventArgs : ShapeEventArgs
    {
        /// <summary>
        /// This is the Graphics of the current paint, so handlers should draw with it rather than
        /// keep it.
        /// </summary>
        private Graphics mGraphics;

        public ShapeDrawEventArgs(Shape shape, Graphics g) : base(shape)
        {
            mGraphics = g;
        }

        public Graphics Graphics
        {
            get { return mGraphics; }
        }
    }

    /// <summary>
    /// 形状移动事件参数
    /// </summary>
    public class MoveEventArgs : EventArgs
    {
        /// <summary>
        /// Both locations are given in the same units as the shape's rectangle, so a handler can
        /// derive the offset as NewLocation minus OldLocation.
        /// </summary>
        private PointF mOldLocation;
        private PointF mNewLocation;

        public MoveEventArgs(PointF oldLocation, PointF newLocation)
        {
            mOldLocation = oldLocation;
            mNewLocation = newLocation;
        }

        public PointF OldLocation
        {
            get { return mOldLocation; }
        }

        public PointF NewLocation
        {
            get { return mNewLocation; }
        }
    }

    /// <summary>
    /// 形状大小改变事件参数
    /// </summary>
    public class ResizeEventArgs : EventArgs
    {
        /// <summary>
        /// The old and new sizes let a handler work out the change, for example from 40x20 to 60x20
        /// is a width increase of 20.
        /// </summary>
        private SizeF mOldSize;
        private SizeF mNewSize;

        public ResizeEventArgs(SizeF oldSize, SizeF newSize)
        {
            mOldSize = oldSize;
            mNewSize = newSize;
        }

        public SizeF OldSize
        {
            get { return mOldSize; }
        }

        public SizeF NewSize
        {
            get { return mNewSize; }
        }
    }
}
