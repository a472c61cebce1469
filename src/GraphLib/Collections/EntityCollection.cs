using GraphLib.Basic;
using GraphLib.Interface;
using System.Collections.Generic;

namespace GraphLib.Collections
{
    /// <summary>
    /// Entity集合
    /// </summary>
    public class EntityCollection : List<Entity>,IArray<Entity>
    {
    }
}
