/*
 * Delegates the whole load to Protocols.P50075_IE_D_ENTERPRISE_ADMIN_QUERY.
 */
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 企业分级管理员加载
    /// </summary>
    class EnterpriseAdminLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            Protocols.P50075_IE_D_ENTERPRISE_ADMIN_QUERY();
        }
    }
}
