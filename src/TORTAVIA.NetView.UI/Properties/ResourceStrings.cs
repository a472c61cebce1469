namespace TORTAVIA.NetView.Module.Properties
{
    /// <summary>
    /// 视频布局用到的提示文字
    /// </summary>
    static class ResourceStrings
    {
        /// <summary>
        /// 布局的行数和列数都必须大于0
        /// </summary>
        public static readonly string RowColMax0 = "布局的行数和列数必须大于0";
    }
}
