/*
 * Host surface that entities paint on and report back to. Entities request repaints of the whole
 * surface or of a region, raise selection and shape add or delete notifications, and read shared
 * state such as shapes, libraries, size and the lock flag.
 */
using System.Drawing;

using GraphLib.Collections;
using GraphLib.Shapes;
using GraphLib.Configuration;
using GraphLib;
using System.Windows.Forms;
using GraphLib.Delegates;

namespace GraphLib.Interface
{
    public interface IGraphSite
    {
        void Invalidate();

        void Invalidate(Rectangle r);

        void Invalidate(Region r);

        void Invalidate(Rectangle r, bool b);

        void InvalidateRectangle(Rectangle rect);

        void InvalidateRectangle(RectangleF rect);

        void RaiseOnChangeSelect(SelectChangeEventArgs e);

        void RaiseOnShapeAdded(Shape shape);

        /// <summary>
        /// Cancel is an out parameter, so every implementation must assign it before returning.
        /// </summary>
        void RaiseOnShapeAdding(out bool Cancel);

        void RaiseOnShapeDeleted(Shape shape);

        /// <summary>
        /// Unlike the adding hook, this one also receives the shape that is about to be deleted.
        /// </summary>
        void RaiseOnShapeDeleting(out bool Cancel, Shape shape);

        void SetToolTip(string tip);

        GraphAbstract Abstract { get; }

        bool CanRefurbish { get; }

        Cursor Cursor { get; set; }

        GraphObjectsLibraryCollection Libraries { get;  }

        ShapeCollection Shapes { get;  }

        System.Drawing.Size Size { get; set; }

        Image BackForeImage { get; set; }

        bool Locked { get; set; }

    }
}
