namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 文件的播放状态
    /// </summary>
    public enum FilePlayingState
    {
        /// <summary>
        /// 播放
        /// </summary>
        Playing,
        /// <summary>
        /// 暂停
        /// </summary>
        Paused,
        /// <summary>
        /// 停止
        /// </summary>
        Stopped,
    }
}
