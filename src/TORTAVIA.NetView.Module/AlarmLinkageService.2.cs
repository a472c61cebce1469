/*
 * Builds, once per login, the list of linkage notify registers that AlarmLinkageDataModuleManager
 * keys by ID when it reads rules. The registers come from the add-in tree, and only those the
 * current user may load are kept. The list is cached in a static field and dropped on logout, so
 * the next access rebuilds it for the next user's roles.
 */
using System;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 说明:此类完成告警联动所需的注册器
    ///		
    /// 备注信息:无
    /// 
    /// </summary>
    public static class AlarmLinkageService
    {
        static AlarmLinkageService()
        {
            // The static constructor runs before the class is first used, so the logout hook is in
            // place before Registers is first built.
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }

        static void Instance_Logouted(object sender, EventArgs e)
        {
            m_Registers = null;
        }

        #region AlarmLinkage

        private static IDNameCollection<ILinkageNotifyRegister> m_Registers;
        /// <summary>
        /// 得到所有的联动的响应处理器
        /// </summary>
        public static IDNameCollection<ILinkageNotifyRegister> Registers
        {
            get
            {
                if (m_Registers == null)
                {
                    m_Registers = new IDNameCollection<ILinkageNotifyRegister>();

                    foreach (ILinkageNotifyRegister register in AddInTree.BuildItems<ILinkageNotifyRegister>(
                        "/Zxvnms/AlarmLinkage/Register", null, false))
                    {
                        Type type = register.GetType();
                        object[] attrs = type.GetCustomAttributes(typeof(LoadPermission), false);
                        // A register with LoadPermission attributes is kept if the user is in the
                        // role of any one of them, and the break keeps it from being added twice;
                        // a register with none is always kept.
                        if (attrs != null && attrs.Length != 0)
                        {
                            foreach (object obj in attrs)
                            {
                                if (obj is LoadPermission)
                                {
                                    LoadPermission permission = obj as LoadPermission;

                                    if (ModuleManager.Instance.Context.User.IsInRole(permission.Permission))
                                    {
                                        m_Registers.Add(register);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_Registers.Add(register);
                        }
                    }
                }
                return m_Registers;
            }
        }
        #endregion
    }
}
