/*
 * Defines the single-pane layout, a 1-by-1 InternalRegularLayout with ID "LayoutOne", and the
 * ILoadRegister that returns the shared LayoutOneRegister instance for it.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 一画面布局
    /// <remarks>一之口布局</remarks>
    /// </summary>
    public class LayoutOne : InternalRegularLayout
    {
        internal LayoutOne()
            : base(1, 1)
        {
            LayoutID = "LayoutOne";
            LayoutName = "一画面";
        }
    }
    /// <summary>
    /// 一画面布局分区注册点
    /// </summary>
    public class LoadLayoutOneRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutOneRegister.Instance;
        }

        #endregion
    }
}
