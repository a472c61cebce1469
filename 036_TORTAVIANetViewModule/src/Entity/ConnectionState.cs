namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 联网状态
    /// </summary>
    public enum ConnectionState : int
    {
        /// <summary>
        /// Online is 0, so an uninitialized state reads as online.
        /// </summary>
        Online = 0,
        Offline = 1,
        DisConnection = 2
    }
}
