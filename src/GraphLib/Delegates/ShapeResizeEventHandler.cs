using GraphLib;
using GraphLib.Shapes;

namespace GraphLib.Delegates
{
    /// <summary>
    /// 形状大小改变事件代理
    /// </summary>
    public delegate void ShapeResizeEventHandler(Shape Sender, ResizeEventArgs e);
}
