namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 屏幕显示模式
    /// </summary>
    public enum ScreenMode
    {
        /// <summary>
        /// Values of IStrategy.ScreenMode. A change is reported through ScreenModeChanged.
        /// </summary>
        Normal,
        Width,
        Fit = Normal
    }
}
