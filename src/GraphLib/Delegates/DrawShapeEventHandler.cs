using GraphLib.Interface;

namespace GraphLib.Delegates
{
    /// <summary>
    /// Shape绘制委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DrawShapeEventHandler(object sender,ShapeDrawEventArgs e);
}
