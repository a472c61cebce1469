using System.Collections.ObjectModel;
using System.Reflection;

namespace GraphLib.Configuration
{
    /// <summary>
    /// 图元库集合：提供形状类型的程序集
    /// </summary>
    public class GraphObjectsLibraryCollection : Collection<Assembly>
    {
    }
}
