/*
 * Holds the module's fixed display and identifier strings as static fields in one place.
 */
namespace AlarmLinkage
{
    /// <summary>
    /// 资源字符串汇总
    /// </summary>
    internal static class ResourceStrings
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public static string ViewContentName = "告警联动";
        /// <summary>
        /// These are public, non-readonly static fields, so any code in the assembly can reassign
        /// them at run time.
        /// </summary>
        public static string RemoveSelectedItems = "确实要删除选中所有项吗？";
        public static string Question = "询问";
        public static string SaveSelectedDevice = "应用到当前";
        public static string SaveSelectedEncoder = "应用到当前编码器下所有的";
        public static string SaveSelectedOffice = "应用到当前局站下所有的";
        /// <summary>
        /// The remaining fields hold text identical to their own names.
        /// </summary>
        public static string Name = "Name";
        public static string ID = "ID";
        public static string AlarmLinkageNotify = "AlarmLinkageNotify";
        public static string Device = "Device";
        public static string AlarmType = "AlarmType";
        public static string Notify = "Notify";
    }
}
