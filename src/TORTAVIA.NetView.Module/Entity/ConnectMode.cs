/*
 * Connection modes with a gap: ADSL 1, Lan 2, Other 10; zero unnamed.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum ConnectMode
    {
        ADSL = 1,
        Lan = 2,
        Other = 10
    }
}
