/*
 * Fixed 5x5 grid layout with the ID LayoutTwentyFive. LoadLayoutTwentyFiveRegister hands out
 * LayoutTwentyFiveRegister.Instance through the ILoadRegister contract.
 */
using System.Windows.Forms.Layout;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 25画面布局
    /// </summary>
    public class LayoutTwentyFive : InternalRegularLayout
    {
        internal LayoutTwentyFive()
            : base(5,5)
        {
            LayoutID = "LayoutTwentyFive";
            LayoutName = "25画面";
        }
    }

    public class LoadLayoutTwentyFiveRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            // Reads the Instance property on each call rather than building a register here.
            return LayoutTwentyFiveRegister.Instance;
        }

        #endregion
    }
}
