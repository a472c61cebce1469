namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 用户状态
    /// </summary>
    public enum State : int
    {
        /// <summary>
        /// 可用
        /// </summary>
        Active = 1,
        /// <summary>
        /// 暂停
        /// </summary>
        Suspend = 2,
        /// <summary>
        /// 注销状态
        /// </summary>
        Logout = 3,
        /// <summary>
        /// 锁定状态
        /// </summary>
        Locked = 4
    }
}
