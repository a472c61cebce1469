/*
 * Finds the local root route: the first route in ModuleManager's RouteCollection whose CmsType is
 * CenterServer. The collection is scanned on every read of LocalRoot, and null is returned when
 * nothing matches.
 */
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility.Base
{
    /// <summary>
    /// 辅助类
    /// </summary>
    public class RoutesHelper
    {
        /// <summary>
        /// 根路由
        /// </summary>
        public static Module.Route LocalRoot
        {
            get
            {
                foreach (Module.Route route in Module.ModuleManager.Instance.RouteCollection)
                {
                    if (route.CmsType == Module.CmsRelation.CenterServer)
                    {
                        return route;
                    }
                }
                return null;
            }
        }
    }
}
