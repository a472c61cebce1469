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
        Locked = 4,
        /// <summary>
        /// 界面使用的别名：Started即可用，Paused即暂停
        /// </summary>
        Started = Active,
        Paused = Suspend
    }
}
