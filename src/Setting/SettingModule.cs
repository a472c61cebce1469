/*
 * Collects the registered settings pages into two lists, normal and advanced, by building the
 * items found at two add-in tree paths. The constructor fills both lists right away, and Init can
 * be called again to rebuild them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace Setting
{
    class SettingModule
    {
        private IList<ISetting> m_ListNormarl = new List<ISetting>();

        public SettingModule()
        {
            Init();
        }

        public IList<ISetting> ListNormarl
        {
            get { return m_ListNormarl; }
            set { m_ListNormarl = value; }
        }

        private IList<ISetting> m_ListAdvance = new List<ISetting>();

        public IList<ISetting> ListAdvance
        {
            get { return m_ListAdvance; }
            set { m_ListAdvance = value; }
        }

        public void Init()
        {
            // Clearing first keeps a repeat Init from adding each page twice. It clears whichever
            // list the setter last assigned.
            ListNormarl.Clear();
            foreach (TORTAVIA.NetView.AddIn.ISetting setting in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/Setting/Register/Normarl", this, false))
            {
                // Items that the tree builds as null are skipped, so neither list holds a null
                // entry.
                if (setting != null)
                {
                    ListNormarl.Add(setting);
                }
            }

            ListAdvance.Clear();
            foreach (TORTAVIA.NetView.AddIn.ISetting setting in ICSharpCode.Core.AddInTree.BuildItems("/Zxvnms/Setting/Register/Advance", this, false))
            {
                if (setting != null)
                {
                    ListAdvance.Add(setting);
                }
            }
        }

    }
}
