/*
 * Defines the nine-pane layout, a regular 3-by-3 InternalRegularLayout with ID "LayoutNine", and
 * the ILoadRegister that returns the shared LayoutNineRegister instance for it.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 九画面布局
    /// <remarks>九之口布局</remarks>
    /// </summary>
    public class LayoutNine : InternalRegularLayout
    {
        internal LayoutNine()
            : base(3, 3)
        {
            LayoutID = "LayoutNine";
            LayoutName = "九画面";
        }
    }

    /// <summary>
    /// 九画面布局分区注册点
    /// </summary>
    public class LoadLayoutNineRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutNineRegister.Instance;
        }

        #endregion
    }
}
