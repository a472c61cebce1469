/*
 * Active 1 and Suspend 0, so an unset value reads as Suspend.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum DeviceState
    {
        Active = 1,
        Suspend = 0
    }
}
