/*
 * Defines the four-pane layout, a regular 2-by-2 InternalRegularLayout with ID "LayoutFour", and
 * the ILoadRegister that returns the shared LayoutFourRegister instance for it.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 四画面布局
    /// <remarks>四之口布局</remarks>
    /// </summary>
    public class LayoutFour : InternalRegularLayout
    {
        internal LayoutFour()
            : base(2, 2)
        {
            LayoutID = "LayoutFour";
            LayoutName = "四画面";
        }
    }

    /// <summary>
    /// 四画面布局分区注册点
    /// </summary>
    public class LoadLayoutFourRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutFourRegister.Instance;
        }

        #endregion
    }
}
