/*
 * Holds resource key names as static readonly strings visible only inside this assembly. Each
 * value is spelled the same as its field name.
 */
namespace TORTAVIA.NetView.Module
{
    static class ResourceStrings
    {
        public static readonly string Name = "Name";
        public static readonly string ID = "ID";
        public static readonly string AlarmLinkageNotify = "AlarmLinkageNotify";
        public static readonly string Device = "Device";
        public static readonly string AlarmType = "AlarmType";
        public static readonly string Notify = "Notify";
    }
}
