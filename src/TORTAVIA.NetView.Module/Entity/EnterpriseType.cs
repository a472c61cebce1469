/*
 * Two enterprise kinds with implicit values 0 and 1 in order.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    public enum EnterpriseType
    {
        KSJ_Enterprise,
        SY_Enterprise
    }
}
