/*
 * Rebuilds the list of entity types that Office shows as sub-items. The list is cleared, then
 * built-in types are registered in a fixed order, with platform devices and platform users added
 * only for the permitted roles. After those come the types reported by every entity loader built
 * from the add-in tree.
 */
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 为显示树注册实体类型
    /// </summary>
    class RegisterEntityTypeLoginLoader : AbstractLoginLoader
    {
        public override void Load()
        {
            // Clearing first means a later login with a different role does not keep types
            // registered for the previous one.
            Entity.Office.SubItemTypes.Clear();
            Entity.Office.RegisterType<Entity.EncoderDevice>();
            // Platform devices are registered only for the Administrator, Operator or Watch roles.
            if (AuthorityService.IsInRole(AuthorityService.BuildRoles(AuthorityService.Administrator,AuthorityService.Operator ,AuthorityService.Watch)))
            {
                Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.PlatformDevice>();
            }
            Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.Office>();
            Entity.Office.RegisterType<Entity.CameraDevice>();
            Entity.Office.RegisterType<Entity.DIDevice>();
            Entity.Office.RegisterType<Entity.DODevice>();
            // Platform users are registered only for Administrators.
            if (AuthorityService.IsInRole(AuthorityService.Administrator))
            {
                Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.PlatformUser>();
            }
            Entity.Office.RegisterType<Entity.Enterprise>();
            Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.EnterpriseAdmin>();
            Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.DecoderDevice>();
            Entity.Office.RegisterType<TORTAVIA.NetView.Module.Entity.ScreenWall>();
            // Add-in loaders are registered after the built-in types, and a loader whose
            // EntityType is null is skipped.
            foreach (IEntityLoader loader in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/Entities/Loader", this, false))
            {
                if (loader.EntityType != null)
                {
                    Entity.Office.RegisterType(loader.EntityType);
                }
            }
        }
    }
}
