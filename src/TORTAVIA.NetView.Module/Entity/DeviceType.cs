namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceType : int
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        UNKNOWN_TYPE=0,
        /// <summary>
        /// 用户设备（电视墙等非平台设备保存时的device_type）
        /// </summary>
        UserDevice = 0,
        /// <summary>
        /// 控制服务器
        /// </summary>
        CENTER_SERVER = 1,
        /// <summary>
        /// 接入服务器
        /// </summary>
        CONNECT_SERVER = 2,
        /// <summary>
        /// 调度服务器
        /// </summary>
        DISPATCH_SERVER = 4,
        /// <summary>
        /// 存储服务器
        /// </summary>
        STORE_SERVER = 8,
        /// <summary>
        /// 监听服务器
        /// </summary>
        MONITOR_SERVER = 16,
        /// <summary>
        /// 数据库服务
        /// </summary>
        DATABASE_SERVER = 32,
        /// <summary>
        /// WEB服务
        /// </summary>
        WEB_SERVER = 64,
        /// <summary>
        /// AAA验证服务器
        /// </summary>
        AAA_SERVER = 128,
        /// <summary>
        /// 智能服务器
        /// </summary>
        TVS_Server = 256,
        /// <summary>
        /// 备播服务器
        /// </summary>
        FileBake_Server = 512,
        /// <summary>
        /// 行管客户端
        /// </summary>
        MANAGER_CLIENT = 4097,
        /// <summary>
        /// Values up to 1024 are single bits, but the enum has no Flags attribute. The client and
        /// backer codes from 4097 are plain numbers that overlap those bits. Bitwise masks over
        /// this enum therefore give misleading results.
        /// </summary>
        VIDEO_CLIENT = 4098,
        WEB_CLIENT = 4099,
        VIRTUALINPUTSERVER = 4200,
        DISPATCHSERVERBACKER = 4400,
        STORESERVERBACKER = 4800,
        VAUSERVERBACKER = 4900,
        INPUTSERVERBACKER = 5000,
        /// <summary>
        /// PUDELEGATESERVER, 1023, equals 1+2+4+...+512. A mask test cannot tell it apart from the
        /// combination of all those server bits.
        /// </summary>
        VAUSERVER = 1024,
        PUDELEGATESERVER = 1023,
        /// <summary>
        /// 图片存储服务器
        /// </summary>
        PICTURESTORE_SERVER = 768,
        /// <summary>
        /// 录像转存服务器
        /// </summary>
        TRANSCODE_SERVER = 1025,
        /// <summary>
        /// 物理中心服务器
        /// </summary>
        PHYSICALCENTER_SERVER = 4100,
        /// <summary>
        /// STOREGROUP is a single bit. The DEVICE codes continue from it at 8193 and up.
        /// </summary>
        STOREGROUP = 8192,
        DEVICE_3000 = 8193,
        DEVICE_4000 = 8194,
        DEVICE_5000 = 8195,
        DEVICE_STD = 8196
    }
}
