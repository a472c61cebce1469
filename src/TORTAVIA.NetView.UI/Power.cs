namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 电源开关状态
    /// </summary>
    public enum Power
    {
        /// <summary>   
        /// 打开
        /// </summary>
        On,
        /// <summary>
        /// 关闭
        /// </summary>
        Off
    }
}
