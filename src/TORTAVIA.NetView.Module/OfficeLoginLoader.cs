/*
 * Builds a route's office tree. Load fetches the offices through
 * Protocols.P50301_IE_OFFICETREE_QUERY, passing the base loader's delay settings, and registers
 * them all in ModuleManager.Instance.Offices. It then links each office to its parent and records
 * the root.
 */
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

using System.Collections.Generic;


namespace TORTAVIA.NetView.Module
{
    //局站载入器
    public class OfficeLoginLoader : AbstractLoginLoader
    {
        private Route m_Route;
		
        public OfficeLoginLoader(Route route)
        {
            m_Route = route;
        }

        public override void Load()
        {
            //先把所有局载入
            IList<Office> offices = Protocols.P50301_IE_OFFICETREE_QUERY(m_Route, m_DelayOffice, m_IsDelayLoad);
			
            //再把所有的局全部加入Offices序列中
            foreach (Office item in offices)
            {
                // All offices are registered before any linking, so a child listed before its
                // parent still finds it. For example, with child B listed before parent A, the
                // first pass adds both and the second links B under A.
                ModuleManager.Instance.Offices.Add(item);
            }
            //初始化局站树，并把上级局为空的局当做根添加进去
            foreach (Office item in offices)
            {
                //找到该局的上级局
                Office parentOffice = ModuleManager.Instance.Offices[item.ParentOfficeID];
                //如果上级局存在......
                if (parentOffice != null)
                {
                    //为该局的上级设置当前的上级
                    item.ParentOffice = parentOffice;
                    //把当前局添加到上级局的Item中
                    parentOffice.Items.Add(item);
                }
                ////如果上级局为空，那么当前局就是根局
                if (item.ParentOffice == null)
                {
                    // A root is any office still without a parent after linking; if several exist,
                    // the last one processed wins. Only the primary route also sets the
                    // module-wide root.
                    if (m_Route.CmsType == Route.CmsEnum.Primary)
                    {
                        ModuleManager.Instance.m_RootOffice = item;
                    }
                    //上级中心的级联局的上级局设置为本局
                    m_Route.RootOffice = item;
                }
				
            }
			
            return;
        }
    }
}
