/*
 * Paintable entity that can be hit-tested by point or rectangle and carries data, text and a hint.
 */
using System.Drawing;

namespace GraphLib.Interface
{
    public interface IEntity:IPaintable
    {
        bool Hit(System.Drawing.PointF p);

        bool Hit(System.Drawing.RectangleF r);

        object Data { get; set; }

        string Hint { get; set; }

        bool Hovered { get; }

        bool ShowHint { get; set; }

        string Text { get; set; }
    }
}
