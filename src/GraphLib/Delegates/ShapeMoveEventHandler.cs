using GraphLib;
using GraphLib.Shapes;
using GraphLib.Basic;

namespace GraphLib.Delegates
{
    /// <summary>
    /// 形状移动时发生的代理
    /// </summary>
    public delegate void ShapeMoveEventHandler(Shape Sender, MoveEventArgs e);
}
