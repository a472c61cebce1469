/*
 * Vacant is -1 and Playing is 0, so a default-initialized field reads as Playing, and so does the
 * alias None. The English and Chinese aliases reuse the first five numbers, so comparisons cannot
 * distinguish them; values 4 to 7 have no aliases.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum DecodeState
    {
        ApplyingVideo = 3,
        ConnectServerFailed = 1,
        MediaIntermitted = 2,
        Playing = 0,
        Vacant = -1,
        /// <summary>
        /// 解码服务（decState）与电视墙界面使用的名称，与上面的值对应
        /// </summary>
        None = Playing,
        Init = Vacant,
        Failed = ConnectServerFailed,
        Intermit = MediaIntermitted,
        Started = ApplyingVideo,
        解码中 = Playing,
        连接服务器失败 = ConnectServerFailed,
        视频中断 = MediaIntermitted,
        上墙中 = ApplyingVideo,
        /// <summary>
        /// 指定点（定时）解码出错
        /// </summary>
        指定点解码错误 = 4,
        /// <summary>
        /// 已定位、已播放：视频正常播放
        /// </summary>
        Based = 5,
        Alived = 6,
        /// <summary>
        /// 等待（已停止）
        /// </summary>
        Waiting = 7
    }
}
