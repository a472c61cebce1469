namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 视频存储位置类别
    /// </summary>
    public enum FileStorePostion
    {
        /// <summary>
        /// 视频文件存储在流媒体的存储服务器上
        /// </summary>
        OnStoreServer=1,

        /// <summary>
        /// 其他位置
        /// </summary>
        OtherPosition=0,

        /// <summary>
        /// 存储服务器上(同OnStoreServer)
        /// </summary>
        Storage=OnStoreServer,

        /// <summary>
        /// 前端设备本地(同OtherPosition)
        /// </summary>
        Local=OtherPosition
    }
}
