namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 可启用或停用的对象（角色、用户组）
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// 获取或设置对象的状态
        /// </summary>
        State State { get; set; }

        /// <summary>
        /// 更改对象的状态并通知服务器
        /// </summary>
        void UpdateState(State state);
    }
}
