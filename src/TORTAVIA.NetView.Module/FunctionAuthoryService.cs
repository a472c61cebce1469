/*
 * Answers whether the current user holds a numbered function permission by asking AuthorityService
 * for the matching key.
 */
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 功能权限的编号（AuthoryType的权限串中的位置：前三位设备功能，第2位即编辑设备；后三位用户功能）
    /// </summary>
    public static class PermissionID
    {
        /// <summary>
        /// 编辑第三方客户
        /// </summary>
        public const int SYSTEM_Editor_ThirdParty = 5;
    }

    /// <summary>
    /// 功能权限：第n项功能允许哪些角色使用，由权限表(Authorities.xml)中的"FunctionAuthory.n"给出
    /// </summary>
    public class FunctionAuthoryService
    {
        /// <summary>
        /// The only instance, since the private constructor prevents any other.
        /// </summary>
        public static readonly FunctionAuthoryService Instance = new FunctionAuthoryService();

        private FunctionAuthoryService()
        {
        }

        /// <summary>
        /// 当前用户是否拥有第id项功能权限
        /// </summary>
        public bool GetAuthory(int id)
        {
            // For example, id 5, SYSTEM_Editor_ThirdParty, is looked up as "FunctionAuthory.5".
            return AuthorityService.HasPermission("FunctionAuthory." + id);
        }
    }
}
