/*
 * Several names share three underlying values: Connected and None equal Online, while Error,
 * DisConnected and DeviceDisconnect equal DisConnection. Equality checks cannot tell an alias from
 * its target, and a switch with two aliases of one value will not compile.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 联网状态
    /// </summary>
    public enum ConnectionState : int
    {
        Online = 0,
        Offline = 1,
        DisConnection = 2,
        /// <summary>
        /// 界面使用的别名：Connected/None即在线，Error/DisConnected/DeviceDisconnect即断链
        /// </summary>
        Connected = Online,
        None = Online,
        Error = DisConnection,
        DisConnected = DisConnection,
        DeviceDisconnect = DisConnection,
        /// <summary>
        /// 正在连接（实体不会给出此状态）
        /// </summary>
        Connecting = 3
    }
}
