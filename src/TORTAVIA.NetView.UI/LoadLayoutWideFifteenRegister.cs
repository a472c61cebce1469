/*
 * Returns LayoutWideFifteenRegister.Instance through the ILoadRegister interface for the wide
 * 15-pane layout.
 */
namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 宽屏15画面
    /// </summary>
    public class LoadLayoutWideFifteenRegister : ILoadRegister
    {
        public ILayoutRegister GetRegister()
        {
            return LayoutWideFifteenRegister.Instance;
        }
    }
}
