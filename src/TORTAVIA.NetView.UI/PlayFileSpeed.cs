using System;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 播放速度
    /// </summary>
    [Serializable]
    public enum PlayFileSpeed
    {
        /// <summary>
        /// 快速播放
        /// </summary>
        Faster,
        /// <summary>
        /// 正常速度
        /// </summary>
        Normal,
        /// <summary>
        /// 慢速智能播放
        /// </summary>
        Slower,
        /// <summary>
        /// 加速一档(Faster 的别名)
        /// </summary>
        Speed1 = Faster,
        /// <summary>
        /// 减速一档(Slower 的别名)
        /// </summary>
        Speed4 = Slower
    }
}
