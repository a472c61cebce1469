namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 密码验证级别
    /// </summary>
    public enum ValidateLevel : int
    {
        /// <summary>
        /// 对数字、大小写字母、符号均要求
        /// </summary>
        High = 2,
        /// <summary>
        /// 对数字、大小写字母中两种及以上进行要求
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 对数字、大小写字母、符号中任一种组合进行要求
        /// </summary>
        Low = 0
    }
}
