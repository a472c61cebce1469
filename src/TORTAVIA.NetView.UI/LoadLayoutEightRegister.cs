/*
 * Returns LayoutEightRegister.Instance through the ILoadRegister interface, giving the eight-pane
 * layout's register.
 */
namespace TORTAVIA.NetView.UI
{
    public class LoadLayoutEightRegister : ILoadRegister
    {
        #region ILoadRegister 成员
        /// <summary>
        /// 获得注册器
        /// </summary>
        /// <returns></returns>
        public ILayoutRegister GetRegister()
        {
            return LayoutEightRegister.Instance;
        }

        #endregion
    }
}
