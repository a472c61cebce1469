/*
 * Defines a regular layout built on InternalRegularLayout with arguments 4 and 3 and ID
 * "Layout4X3", plus an ILoadRegister that returns the shared Layout4X3Register instance.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    public class Layout4X3 : InternalRegularLayout
    {
        public Layout4X3() : base(4, 3)
        {
            LayoutID = "Layout4X3";
        }

    }

    public class LoadLayout4X3Register : ILoadRegister
    {
        #region ILoadRegister 成员

        public ILayoutRegister GetRegister()
        {
            return Layout4X3Register.Instance;
        }

        #endregion
    }
}
