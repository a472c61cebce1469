/*
 * Index 2 of the privilege string has no member, so QueryState follows ControlDevice with a gap.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 设备权限，数值为privilege_flag权限串中的位置
    /// </summary>
    public enum DevicePrivilege : int
    {
        BrowseData = 0,
        ControlDevice = 1,
        QueryState = 3,
        Download = 4,
        Configration = 5,
        ADVConfig = 6
    }
}
