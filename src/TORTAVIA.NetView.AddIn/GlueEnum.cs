namespace TORTAVIA.NetView.AddIn {
    /// <summary>
    /// Use to express Operation kind for client.
    /// 客户端的对录像文件播放、暂停、停止等操作的标志
    /// </summary>
    public enum PlayerKind {
        /// <summary>
        /// 显示器空闲，没有播放摄像头。
        /// Is no device to play.
        /// </summary>
        Vacant = 0,
        /// <summary>
        /// 显示器正在播放摄像头。
        /// Is playing camera in the display control.
        /// </summary>
        PlayingCamera = 1,
        /// <summary>
        /// 显示器正在播放本地录像文件。
        /// Is playing vedio file in the display control.
        /// </summary>
        PlayingFile = 2
    }

    /// <summary>
    /// 播放速度的顺序
    /// Speed type. 
    /// </summary>
    public enum Speed {

        /// <summary>
        /// 快。
        /// fast.
        /// </summary>
        Fast = 0,
        /// <summary>
        /// 常速。
        /// </summary>
        Slow = 2
    }

    /// <summary>
    /// None is -1, so it sorts below every severity. Information, Warning and Error rise from 0 in
    /// that order.
    /// </summary>
    public enum StepState {
        None = -1,
        Information = 0,
        Warning = 1,
        Error = 2,
        Right = Information,
        Complete = Information,
        ExecuteError = Error,
    }

    /// <summary>
    /// 视频解锁操作时的状态
    /// </summary>
    public enum LockScreamState {
        /// <summary>
        /// 锁屏状态
        /// </summary>
        Lock = 0,

        /// <summary>
        /// 解锁状态
        /// </summary>
        Release = 1
    }

    /// <summary>
    /// No explicit values: OfficeOnly is 0, PlatformOnly 1 and OtherDevice 2, so inserting or
    /// reordering members renumbers them.
    /// </summary>
    public enum ShowType {
        OfficeOnly,
        PlatformOnly,
        OtherDevice
    }
}
