/*
 * TCP 1 and UDP 2, unlike LinkModel, where TCP is 0 and UDP is 1.
 */
namespace TORTAVIA.NetView.Module
{
    public enum RouteLinkType
    {
        TCP=1,
        UDP=2
    }
}
