/*
 * Anything that exposes a ShapeCollection through a read-only Shapes property.
 */
using GraphLib;
using GraphLib.Shapes;
using GraphLib.Collections;

namespace GraphLib.Interface
{
    public interface IEntityBundle
    {
        ShapeCollection Shapes
        {
            get;
        }
    }
}
