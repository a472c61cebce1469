using GraphLib.Basic;
using GraphLib.Interface;
using System.Collections.Generic;

namespace GraphLib.Collections
{
    /// <summary>
    /// Target集合
    /// </summary>
    public class TargetCollection : List<Target>,IArray<Target>
    {
    }
}
