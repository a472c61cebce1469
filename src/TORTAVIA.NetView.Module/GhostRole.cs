namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 只知道编号或名称的用户（例如其他用户、未载入的创建者），不与服务器交互
    /// </summary>
    public class GhostRole : Role
    {
        /// <summary>
        /// 未知用户
        /// </summary>
        public static readonly GhostRole Ghost = new GhostRole();
    }
}
