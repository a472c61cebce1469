namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 文件播放器的状态
    /// </summary>
    public enum FilePlayBackState
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// 暂停
        /// </summary>
        Pause,
        /// <summary>
        /// 正在播放
        /// </summary>
        Playing,
        /// <summary>
        /// 正在下载
        /// </summary>
        DownLoad
    }
}
