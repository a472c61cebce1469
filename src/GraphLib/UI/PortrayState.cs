namespace GraphLib.UI
{
    /// <summary>
    /// What the editor is currently drawing: nothing, a connection, or a shape.
    /// </summary>
    public enum PortrayState
    {
        //未绘制
        None,
        //绘制连接
        Connection,
        //绘制规则形状
        Shape,
    };
}
