/*
 * Ping outcomes; OK is 0, so an unset result reads as OK.
 */
namespace TORTAVIA.NetView.Module.Entity
{
	public enum PingResult:int
	{
		OK=0,
		Offline=1,
        Fault=2,
        NoReceive=3,
	}
}
