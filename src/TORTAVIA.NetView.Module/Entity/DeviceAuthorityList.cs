/*
 * Looks up the DeviceAuthority entry for one device inside a group's editable list of per-device
 * permissions.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 对各个设备的权限列表。
    /// 公共继承自EditableCollection。
    /// </summary>
    public sealed class DeviceAuthorityList : TORTAVIA.NetView.Module.Collection.EditableCollection<DeviceAuthority>
    {
        /// <summary>
        /// 公共属性，用于读取DeviceAuthority的值
        /// </summary>
        public DeviceAuthority this[Device device]
        {
            get
            {
                if (device == null) return null;
                // Scans the list in order and compares with ==; the first match wins, and a null
                // device or no match returns null.
                foreach (DeviceAuthority da in this)
                {
                    if (da.Device == device)
                    {
                        return da;
                    }
                }
                return null;
            }
        }
    }
}
