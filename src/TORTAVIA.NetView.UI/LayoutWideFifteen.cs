/*
 * A regular grid of 3 rows by 5 columns, giving 15 equal panes; only the layout ID is set here.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 宽屏15画面
    /// </summary>
    public class LayoutWideFifteen : InternalRegularLayout
    {
        internal LayoutWideFifteen() : base(3, 5) { LayoutID = "LayoutWideFifteen"; }
    }
}
