/*
 * Values run 0 to 3, so an unset field defaults to TCP.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 从摄像机拉取视频的方式
    /// TCP、UDP、RTP
    /// </summary>
    public enum LinkModel:int
    {
        TCP=0,
        UDP=1,
        RTP=2,
        Multicast=3
    }
}
