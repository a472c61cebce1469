/*
 * Probation is zero, so a default-initialized field reads as Probation.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 计费方式
    /// </summary>
    public enum ChargeType:int
    {
        Probation=0,
        Subscription=1
    }
}
