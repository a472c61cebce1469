/*
 * Loads the enterprise administrators; Load does nothing but call
 * Protocols.P50075_IE_D_ENTERPRISE_ADMIN_QUERY.
 */
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace TORTAVIA.NetView.Module
{
    //企业管理员信息载入器（主要是与平台管理系统打交道）
    class EnterpriseAdminLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            Protocols.P50075_IE_D_ENTERPRISE_ADMIN_QUERY();
        }
    }
}
