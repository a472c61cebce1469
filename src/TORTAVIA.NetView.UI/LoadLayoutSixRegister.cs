/*
 * Returns LayoutSixRegister.Instance through the ILoadRegister interface for the six-pane layout.
 */
namespace TORTAVIA.NetView.UI
{
    public class LoadLayoutSixRegister : ILoadRegister
    {
        /// <summary>
        ///获得注册器
        /// </summary>
        /// <returns></returns>
        public ILayoutRegister GetRegister() { return LayoutSixRegister.Instance; }
    }
}
