/*
 * Names just two device_kind values; other kinds have no member.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 告警设备的device_kind
    /// </summary>
    public enum DeviceStandType : int
    {
        DOAlarm = 6,
        Alarmhost = 71
    }
}
