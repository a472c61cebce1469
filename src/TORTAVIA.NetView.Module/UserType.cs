/*
 * User roles numbered 1 to 5 and stored as int; zero has no name.
 */
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 用户类型
    /// </summary>
    public enum UserType : int
    {
        Administrator = 1,
        Operator = 2,
        EnterpriseAdmin = 3,
        CommonCustomer = 4,
        Watch = 5
    }
}
