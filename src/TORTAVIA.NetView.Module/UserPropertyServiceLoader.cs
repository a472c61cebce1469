/*
 * Login step that loads the current user's stored properties through the user's PropertyService.
 */
namespace TORTAVIA.NetView.Module
{
    class UserPropertyServiceLoader: AbstractLoginLoader
    {
        public override string Description
        {
            get { return "正在读取用户配置"; }
        }

        public override void Load()
        {
            ModuleManager.Instance.Context.User.PropertyService.Load();
        }
    }
}
