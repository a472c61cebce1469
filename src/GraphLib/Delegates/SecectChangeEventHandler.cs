namespace GraphLib.Delegates
{
    /// <summary>
    /// 选择状态改变委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SecectChangeEventHandler(object sender, SelectChangeEventArgs e);

    /// <summary>
    /// 选择状态改变的描述
    /// </summary>
    public enum SelectType
    {
        /// <summary>
        /// 选择
        /// </summary>
        Select,
        
        /// <summary>
        /// 反选
        /// </summary>
        Deselect
    }
}
