/*
 * Digital I/O level, High 1 and Low 0, so an unset value reads Low.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum DIDOState
    {
        High = 1,
        Low = 0
    }
}
