/*
 * Only the VGA method is named; zero means the method is unknown.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 解码器的上墙方式，数值即GetDecodeState协议中OnWallType的value
    /// </summary>
    public enum OnWallType : int
    {
        Unknown = 0,
        VGA = 1
    }
}
