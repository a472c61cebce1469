/*
 * Attribute holding one permission string, which is set only through its constructor and read
 * through Permission. Nothing in it checks the permission.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 装载prositiontreeview时是否要控制权限
    /// </summary>
    public class LoadPermission : System.Attribute
    {
        private string m_Permission = string.Empty;

        public string Permission
        {
            get { return m_Permission; }
        }


        public LoadPermission(string Permission)
        {
            m_Permission = Permission;
        }
    }
}
