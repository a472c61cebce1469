namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 具有编号和名称的对象
    /// </summary>
    public interface IIDName
    {
        /// <summary>
        /// 编号
        /// </summary>
        string ID { get; }

        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; }
    }
}
