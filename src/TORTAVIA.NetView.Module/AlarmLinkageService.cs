/*
 * Keeps a per-login cache of linkage notification registers taken from the add-in tree and
 * filtered by the current user's roles. The static constructor subscribes to the module manager's
 * logout event. That handler drops the cache, so the next read of Registers rebuilds it for
 * whoever is logged in then.
 */
using System;
using TORTAVIA.NetView.Module.Collection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    public static class AlarmLinkageService
    {
        private static IDNameCollection<ILinkageNotifyRegister> m_Registers;
        static AlarmLinkageService() 
        {
            ModuleManager.Instance.Logouted+=new EventHandler<EventArgs>(Instance_Logouted);
        }

        static void Instance_Logouted(object sender, EventArgs e)
        {
            m_Registers = null;
        }


        public static IDNameCollection<ILinkageNotifyRegister> Registers
        {
            get
            {
                if (m_Registers == null) 
                {
                    m_Registers = new IDNameCollection<ILinkageNotifyRegister>();
                            foreach (ILinkageNotifyRegister register in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/AlarmLinkage/Register", null, false))
                            {
                                Type t = register.GetType();
                                // Attributes are read from the concrete type only, because inherit
                                // is false. A type with no LoadPermission attribute is loaded for
                                // every user. A type with several is loaded when the user holds
                                // any one of them, and the break stops it from being added twice.
                                object[] c = t.GetCustomAttributes(typeof(LoadPermission), false);
                                if (c != null && c.Length > 0)
                                {
                                    foreach (Object o in c)
                                    {
                                        if (o is LoadPermission)
                                        {
                                            LoadPermission per = o as LoadPermission;
                                            if (ModuleManager.Instance.Context.User.IsInRole(per.Permission))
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
    }
}
