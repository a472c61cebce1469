namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 平台的状态
    /// </summary>
    public enum PlatStates
    {
        /// <summary>
        /// 静止
        /// </summary>
        Normal,
        /// <summary>
        /// 运动
        /// </summary>
        Dynamic,

        /// <summary>
        /// 反向
        /// </summary>
        AbNormal
    }

    /// <summary>
    /// 云台控制的操作
    /// </summary>
    enum Operate
    {
        /// <summary>
        /// Implicit value 0; reordering these members changes the number each operation carries.
        /// </summary>
        Start,
        /// <summary>
        /// Implicit value 1; ends the pan/tilt movement that Start began.
        /// </summary>
        Stop
    }
    /// <summary>
    /// 按时间或速率播放
    /// </summary>
    public enum TimeOrSpeed
    { 
        /// <summary>
        /// 按时间播放
        /// </summary>
        Time,
        /// <summary>
        /// 按速度播放
        /// </summary>
        Speed,
        /// <summary>
        /// 按剩余时间(Time 的别名)
        /// </summary>
        NeedTime = Time
    }

}
