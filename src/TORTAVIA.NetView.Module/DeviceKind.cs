/*
 * Defines the numeric device kinds sent as device_kind and the protocol numbers used in requests.
 * Several kinds have aliases with the same value, so converting a number back to the enum and
 * calling ToString may give either name.
 */
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 设备大类，即协议中的device_kind
    /// </summary>
    public enum DeviceKind
    {
        /// <summary>平台设备</summary>
        Platform = 1,
        /// <summary>编码器</summary>
        Encoder = 2,
        /// <summary>
        /// Alias with value 2: EncoderDevice and Encoder compare equal, and one switch cannot have
        /// case labels for both.
        /// </summary>
        EncoderDevice = Encoder,
        /// <summary>解码器</summary>
        Decoder = 3,
        DecoderDevice = Decoder,
        /// <summary>摄像头</summary>
        Camera = 4,
        /// <summary>开关量输入</summary>
        DI = 5,
        DigitalInput = DI,
        /// <summary>开关量输出</summary>
        DO = 6,
        DigitalOutput = DO,
        /// <summary>电视墙</summary>
        TVWALL = 7,
        DecodeWall = TVWALL,
        /// <summary>模拟量输入</summary>
        AI = 8,
        /// <summary>数据采集设备</summary>
        Collector = 9,
        /// <summary>
        /// SCY is an alias of Collector (9). The alarm kinds start at 70, so 10 to 69 have no name
        /// in this enum.
        /// </summary>
        SCY = Collector,
        /// <summary>报警接收机</summary>
        Receiver = 70,
        /// <summary>报警主机</summary>
        Host = 71,
        /// <summary>报警器</summary>
        Annunciator = 72
    }

    /// <summary>
    /// 协议号
    /// </summary>
    public static class ProtocolType
    {
        /// <summary>设备树查询</summary>
        public const int IE_DEVICETREE_QUERY = 50315;
        /// <summary>当前告警查询</summary>
        public const int IE_CURRENT_ALARM_QUERY = 51411;
        /// <summary>当前报警器报警查询</summary>
        public const int IE_CURRENT_ANNUNCIATE_QUERY = 52421;
        /// <summary>电视墙屏幕布局保存</summary>
        public const int IE_SCREENWALL_RECT_SAVE = 55641;
        /// <summary>电视墙屏幕布局查询</summary>
        public const int IE_SCREENWALL_RECT_QUERY = 55643;
        /// <summary>电视墙告警停留时间保存</summary>
        public const int IE_SCREENWALL_ALARM_SPAN_SAVE = 55651;
        /// <summary>电视墙告警停留时间查询</summary>
        public const int IE_SCREENWALL_ALARM_SPAN_QUERY = 55653;
    }
}
