/*
 * Forever is int.MaxValue; the others are 30, 60, 90, 180 and 360.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum PasswordPeriod : int
    {
        Forever = 0x7fffffff,
        Long = 180,
        Max = 360,
        Medium = 90,
        Min = 30,
        Short = 60
    }
}
