/*
 * Kick reasons; TimeOverdue is 2 even though it is declared last.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum KickType
    {
        CapturedByOther = 1,
        NotifyControlContest = 3,
        TimeOverdue = 2
    }
}
