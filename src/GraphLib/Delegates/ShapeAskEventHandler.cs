using GraphLib.Shapes;

namespace GraphLib.Delegates
{
    /// <summary>
    /// Shape事件委托，可以取消当前事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ShapeAskEventHandler(object sender, ShapeCancelEventArgs e);
}
