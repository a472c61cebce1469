/*
 * Pairs an ID string with a display name for a permission category, and exposes one shared list of
 * the three known categories. The list is built on the first read of AuthoryTypeList, with names
 * looked up through ResourceService. PlatformUser uses this list to turn a stored ID back into an
 * entry.
 */
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 权限类型表
    /// </summary>
    public class AuthoryType : IIDName
    {
        private string m_ID = "";
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private string m_Name = "";
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private static Module.Collection.IDNameCollection<AuthoryType> 
            m_AuthoryTypeList = new IDNameCollection<AuthoryType>();
        public static IDNameCollection<AuthoryType> AuthoryTypeList
        {
            get
            {
                // The list is filled only while it is empty, so the three entries are added once.
                // Their names are resolved through ResourceService at that first read and are not
                // looked up again.
                if (m_AuthoryTypeList.Count == 0)
                {
                    AuthoryType aut;

                    aut = new AuthoryType();
                    aut.ID = "111111";
                    aut.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.AllAuthority");
                    m_AuthoryTypeList.Add(aut);

                    aut = new AuthoryType();
                    aut.ID = "111000";
                    aut.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.DeviceAuthority");
                    m_AuthoryTypeList.Add(aut);

                    aut = new AuthoryType();
                    aut.ID = "000111";
                    aut.Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformUser.UserAuthority");
                    m_AuthoryTypeList.Add(aut);
                }
                return m_AuthoryTypeList;
            }
        }  
    }

}
