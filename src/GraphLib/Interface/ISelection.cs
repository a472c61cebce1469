/*
 * Exposes an Empty flag plus the selection's shapes as an IArray.
 */
using GraphLib.Shapes;
using GraphLib.Collections;

namespace GraphLib.Interface
{
    public interface ISelection
    {
        bool Empty
        {
            get;
        }

        IArray<Shape> Shapes
        {
            get;
        }
    }
}
