/*
 * An encoder child device that takes part in permission checks: it maps the permission string
 * "browse" to 0, "control" to 1 and anything else to -1, and exposes the inherited check through
 * IAuthorityControl.
 */
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.Module.Entity
{
    public class IODevice : EncoderChildrenDevice, IAuthorityControl
    {
        protected override int ConvertControlStringToInt(string s)
        {
            if (s == "browse")
            {
                return 0;
            }
            else if (s == "control")
            {
                return 1;
            }
            // Every other string, such as "query" or "config", converts to -1.
            return -1;
        }

        #region IAuthorityControl 成员

        public Permission Permission
        {
            get { return GetPermission(); }
        }

        /// <summary>
        /// Explicit interface member that forwards to the inherited GetAuthorityByString. This is
        /// the call Permission's indexer makes.
        /// </summary>
        bool IAuthorityControl.GetAuthorityByString(string controlstring)
        {
            return GetAuthorityByString(controlstring);
        }
        #endregion
    }
}
