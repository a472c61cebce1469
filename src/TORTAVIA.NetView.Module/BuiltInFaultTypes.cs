/*
 * Defines the built-in fault types as FaultType subclasses, each passing a fixed code string and a
 * key name to the base constructor and naming, through DeviceBinding, the device class the fault
 * applies to. The constructors are internal, so instances can be created only inside this
 * assembly, and each class always passes the same pair. Codes fall into groups by binding: 1 to 23
 * for DI, camera and encoder devices, 41 to 51 for platform and server devices, 100 to 104 for
 * disconnection and platform thresholds, and 200 for the annunciator.
 */
namespace TORTAVIA.NetView.Module
{
    using TORTAVIA.NetView.Module.Entity;

    // 内置的故障类型。编号与服务器的故障类型参数（110061）相同；服务器没有返回故障类型时使用这些类型。

    /// <summary>
    /// 设备通讯中断
    /// </summary>
    [DeviceBinding(typeof(DisConnectDevice))]
    public class DisConnectFaultType : FaultType
    {
        /// <summary>
        /// Code "100" is bound to DisConnectDevice rather than to a concrete device class, and no
        /// other type in this set shares that binding.
        /// </summary>
        internal DisConnectFaultType() : base("100", "DisConnect") { }
    }

    /// <summary>
    /// 报警器报警
    /// </summary>
    [DeviceBinding(typeof(AnnunciateDevice))]
    public class AnnunciatorFaultType : FaultType
    {
        /// <summary>
        /// AnnunciateDevice is the shared base class of Annunciator and AnnunciatorReceiver, so
        /// this single type, code "200", is the only built-in fault tied to the alarm devices.
        /// </summary>
        internal AnnunciatorFaultType() : base("200", "Annunciator") { }
    }

    /// <summary>
    /// CPU超出阈值
    /// </summary>
    [DeviceBinding(typeof(PlatformDevice))]
    public class CPUHighFaultType : FaultType
    {
        /// <summary>
        /// Codes 101 to 104 form the threshold group for PlatformDevice. Together with "41" below,
        /// five built-in types share that binding, so the binding alone does not single out one
        /// fault type.
        /// </summary>
        internal CPUHighFaultType() : base("101", "CPUHigh") { }
    }

    /// <summary>
    /// 内存超出阈值
    /// </summary>
    [DeviceBinding(typeof(PlatformDevice))]
    public class MemoryHighFaultType : FaultType
    {
        internal MemoryHighFaultType() : base("102", "MemoryHigh") { }
    }

    /// <summary>
    /// 网络流量（接收）超出阈值
    /// </summary>
    [DeviceBinding(typeof(PlatformDevice))]
    public class NetReciveHighFaultType : FaultType
    {
        /// <summary>
        /// The second argument is passed exactly as written ("NetReciveHigh"), and changing its
        /// spelling changes the value FaultType receives.
        /// </summary>
        internal NetReciveHighFaultType() : base("103", "NetReciveHigh") { }
    }

    /// <summary>
    /// 网络流量（发送）超出阈值
    /// </summary>
    [DeviceBinding(typeof(PlatformDevice))]
    public class NetSendHighFaultType : FaultType
    {
        internal NetSendHighFaultType() : base("104", "NetSendHigh") { }
    }

    /// <summary>
    /// 线程无响应
    /// </summary>
    [DeviceBinding(typeof(PlatformDevice))]
    public class ThreadNoResponseFaultType : FaultType
    {
        /// <summary>
        /// Thread no-response uses the two-digit code "41" although it is bound to PlatformDevice
        /// like the 10x codes, so the code range does not tell the binding.
        /// </summary>
        internal ThreadNoResponseFaultType() : base("41", "ThreadNoResponse") { }
    }

    /// <summary>
    /// 数据库异常
    /// </summary>
    [DeviceBinding(typeof(DataBaseServer))]
    public class DataBaseAbnormalFaultType : FaultType
    {
        /// <summary>
        /// Codes 42 to 51 cover the server classes: DataBaseServer gets 42, DispatchServer gets 44
        /// and 50, and StoreServer gets 43, 45, 49 and 51.
        /// </summary>
        internal DataBaseAbnormalFaultType() : base("42", "DataBaseAbnormal") { }
    }

    /// <summary>
    /// 存储无数据
    /// </summary>
    [DeviceBinding(typeof(StoreServer))]
    public class StoreNoDataFaultType : FaultType
    {
        internal StoreNoDataFaultType() : base("43", "StoreNoData") { }
    }

    /// <summary>
    /// 视频请求失败
    /// </summary>
    [DeviceBinding(typeof(DispatchServer))]
    public class VideoRequestFaultType : FaultType
    {
        internal VideoRequestFaultType() : base("44", "VideoRequest") { }
    }

    /// <summary>
    /// 存储异常
    /// </summary>
    [DeviceBinding(typeof(StoreServer))]
    public class StoreFaultType : FaultType
    {
        internal StoreFaultType() : base("45", "Store") { }
    }

    /// <summary>
    /// 存储写入失败
    /// </summary>
    [DeviceBinding(typeof(StoreServer))]
    public class StoreWriteFaultType : FaultType
    {
        internal StoreWriteFaultType() : base("49", "StoreWrite") { }
    }

    /// <summary>
    /// 丢包率超出阈值
    /// </summary>
    [DeviceBinding(typeof(DispatchServer))]
    public class LoseRateFaultType : FaultType
    {
        internal LoseRateFaultType() : base("50", "LoseRate") { }
    }

    /// <summary>
    /// 磁盘将满
    /// </summary>
    [DeviceBinding(typeof(StoreServer))]
    public class DiskFullAnticipationFaultType : FaultType
    {
        /// <summary>
        /// DiskFullAnticipation (51, StoreServer) and DiskFull (4, EncoderDevice) are separate
        /// types with separate codes and bindings, not one fault shared by two devices.
        /// </summary>
        internal DiskFullAnticipationFaultType() : base("51", "DiskFullAnticipation") { }
    }

    /// <summary>
    /// 开入量变化报警
    /// </summary>
    [DeviceBinding(typeof(DIDevice))]
    public class DIAlarmFaultType : FaultType
    {
        /// <summary>
        /// DIAlarm is the only type bound to DIDevice, and its code "1" is the lowest in the set.
        /// </summary>
        internal DIAlarmFaultType() : base("1", "DIAlarm") { }
    }

    /// <summary>
    /// 视频丢失
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class NoVideoFaultType : FaultType
    {
        /// <summary>
        /// From here, codes 2 to 23 interleave two bindings: 2, 3, 7 and 11 to 23 go to
        /// CameraDevice, while 4, 5, 6 and 9 go to EncoderDevice. A type's binding must therefore
        /// be read from its attribute, not from its number.
        /// </summary>
        internal NoVideoFaultType() : base("2", "NoVideo") { }
    }

    /// <summary>
    /// 移动侦测变化报警
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class MoveSenseFaultType : FaultType
    {
        internal MoveSenseFaultType() : base("3", "MoveSense") { }
    }

    /// <summary>
    /// 存储空间不足
    /// </summary>
    [DeviceBinding(typeof(EncoderDevice))]
    public class DiskFullFaultType : FaultType
    {
        internal DiskFullFaultType() : base("4", "DiskFull") { }
    }

    /// <summary>
    /// 磁盘无格式
    /// </summary>
    [DeviceBinding(typeof(EncoderDevice))]
    public class DiskNoFormatFaultType : FaultType
    {
        internal DiskNoFormatFaultType() : base("5", "DiskNoFormat") { }
    }

    /// <summary>
    /// 磁盘读写错误
    /// </summary>
    [DeviceBinding(typeof(EncoderDevice))]
    public class DiskReadWriteErrorFaultType : FaultType
    {
        internal DiskReadWriteErrorFaultType() : base("6", "DiskReadWriteError") { }
    }

    /// <summary>
    /// 视频遮挡
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class HideFaultType : FaultType
    {
        internal HideFaultType() : base("7", "Hide") { }
    }

    /// <summary>
    /// 非法访问
    /// </summary>
    [DeviceBinding(typeof(EncoderDevice))]
    public class IllegalAccessErrorFaultType : FaultType
    {
        /// <summary>
        /// IllegalAccessError (9) is bound to EncoderDevice even though it falls between camera
        /// codes 7 and 11.
        /// </summary>
        internal IllegalAccessErrorFaultType() : base("9", "IllegalAccessError") { }
    }

    /// <summary>
    /// 物品移走
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class ObjectRemovedFaultType : FaultType
    {
        /// <summary>
        /// Codes 11 to 23 run without gaps and all bind to CameraDevice.
        /// </summary>
        internal ObjectRemovedFaultType() : base("11", "ObjectRemoved") { }
    }

    /// <summary>
    /// 物品遗留
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class ObjectLeftFaultType : FaultType
    {
        internal ObjectLeftFaultType() : base("12", "ObjectLeft") { }
    }

    /// <summary>
    /// 违章停车
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class NoParkingFaultType : FaultType
    {
        internal NoParkingFaultType() : base("13", "NoParking") { }
    }

    /// <summary>
    /// 周界入侵
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class PerimeterFaultType : FaultType
    {
        internal PerimeterFaultType() : base("14", "Perimeter") { }
    }

    /// <summary>
    /// 速度异常
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class AbnormalVelFaultType : FaultType
    {
        internal AbnormalVelFaultType() : base("15", "AbnormalVel") { }
    }

    /// <summary>
    /// 逆行
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class ConverseFaultType : FaultType
    {
        internal ConverseFaultType() : base("16", "Converse") { }
    }

    /// <summary>
    /// 绊线
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class TripwireFaultType : FaultType
    {
        internal TripwireFaultType() : base("17", "Tripwire") { }
    }

    /// <summary>
    /// 徘徊
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class LoiterFaultType : FaultType
    {
        internal LoiterFaultType() : base("18", "Loiter") { }
    }

    /// <summary>
    /// 滑倒
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class SlipupFaultType : FaultType
    {
        internal SlipupFaultType() : base("19", "Slipup") { }
    }

    /// <summary>
    /// 火焰
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class FireFaultType : FaultType
    {
        internal FireFaultType() : base("20", "Fire") { }
    }

    /// <summary>
    /// 烟雾
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class SmokeFaultType : FaultType
    {
        internal SmokeFaultType() : base("21", "Smoke") { }
    }

    /// <summary>
    /// 求助
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class HelpFaultType : FaultType
    {
        internal HelpFaultType() : base("22", "Help") { }
    }

    /// <summary>
    /// 聚集
    /// </summary>
    [DeviceBinding(typeof(CameraDevice))]
    public class CongregateFaultType : FaultType
    {
        internal CongregateFaultType() : base("23", "Congregate") { }
    }
}
