/*
 * Returns LayoutWideSixRegister.Instance through the ILoadRegister interface for the wide six-pane
 * layout.
 */
namespace TORTAVIA.NetView.UI
{
    public class LoadLayoutWideSixRegister : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return LayoutWideSixRegister.Instance;
        }

        #endregion
    }
}
