/*
 * Extends the basic patrol group with state used while a group is displayed and patrolled: a
 * layout engine, a patrolling flag and a list of view-play item indices. The flag and the index
 * list report changes through the inherited PropertyChanged event, but the layout does not.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;


using TORTAVIA.NetView.UI;

namespace PatrolConfig
{
    public class PatrolGroup : BasicPatrolGroup
    {
        #region 私有和受保护的


        private System.Windows.Forms.Layout.LayoutEngine m_Layout;
        private bool m_IsPatroling;

        protected List<int> m_VideoItems = new List<int>();
        #endregion

        private List<TORTAVIA.NetView.UI.ViewPlay> m_ViewPlayCollection = new List<TORTAVIA.NetView.UI.ViewPlay>();
        
        public PatrolGroup(string Name)
            : base(Name)
        { }

        public PatrolGroup(string Name, int PatrolInterval)
            : base(Name, PatrolInterval)
        {}

        public PatrolGroup(string Name, int PatrolInterval, List<BasicPatrolNode> PatrolNodes)
            : base(Name, PatrolInterval, PatrolNodes) 
        { }

        public System.Windows.Forms.Layout.LayoutEngine CurrentLayout
        {
            get { return m_Layout; }
            set {
                if (m_Layout != value) 
                {
                    m_Layout = value;
                }
            }
        }

        public bool IsPatroling
        {
            get { return m_IsPatroling; }
            // Only code in the same assembly can set the flag, and the event fires only when the
            // value actually changes.
            internal set {
               
                if (m_IsPatroling != value) 
                {
                    m_IsPatroling = value;
                    OnPropertyChanged(EventArgs.Empty);
                }
            }
        }
        
        public void AddViewPlayItemIndex(int Index)
        {
            // Duplicate and negative indices are accepted, and the event fires on every call.
            m_VideoItems.Add(Index);
            OnPropertyChanged(EventArgs.Empty);
        }

        public void ClearViewPlayItems()
        {
            // Raises the event even when the list was already empty.
            m_VideoItems.Clear();
            OnPropertyChanged(EventArgs.Empty);
        }
        public IList<int> ViewPlayItems
        {
            // Returns the live list, so changes made through it raise no event.
            get { return m_VideoItems; }
        }

    }
}
