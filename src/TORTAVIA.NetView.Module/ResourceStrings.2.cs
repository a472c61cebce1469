namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 存放资源成员的静态类.
    /// </summary>
    static class ResourceStrings
    {
        /// <summary>
        /// 联动类型
        /// </summary>
        public static readonly string Name = "Name";

        /// <summary>
        /// 联动类型ID
        /// </summary>
        public static readonly string ID = "ID";

        /// <summary>
        /// 告警联动节点
        /// </summary>
        public static readonly string AlarmLinkageNotify = "AlarmLinkageNotify";

        /// <summary>
        /// 告警设备节点
        /// </summary>
        public static readonly string Device = "Device";

        /// <summary>
        /// 联动类型树节点
        /// </summary>
        public static readonly string AlarmType = "AlarmType";

        /// <summary>
        /// 联动节点
        /// </summary>
        public static readonly string Notify = "Notify";
    }
}
