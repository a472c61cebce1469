namespace GraphLib
{
    /// <summary>
    /// Current mouse interaction; Size means a resize handle is dragged, DoTrack a rubber-band.
    /// </summary>
    public enum SelectionState
    {
        None,
        /// <summary>
        /// 移动
        /// </summary>
        Move,
        /// <summary>
        /// 单个选择
        /// </summary>
        Select,
        /// <summary>
        /// 改变节点进行缩放操作
        /// </summary>
        Size,
        /// <summary>
        /// 移动连接线
        /// </summary>
        MoveConnection,
        /// <summary>
        /// 多个选择，矩形选择
        /// </summary>
        DoTrack
    }
}
