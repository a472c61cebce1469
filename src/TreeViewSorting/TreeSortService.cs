/*
 * Holds the three tree sort modes and which one is checked; the single instance is created lazily
 * on first use. The constructor reads the saved mode name from the global settings, defaulting to
 * the first mode's name, and checks the mode with that name. The setter checks exactly the given
 * mode and saves its name.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace TreeViewSorting
{
    /// <summary>
    /// 设备树的排序方式：缺省（按 ID）、按名称、自定义顺序。选中的方式记在全局设置 "TreeSort" 中（其名称）。
    /// </summary>
    public class TreeSortService
    {
        private static TreeSortService s_Instance;
        private List<ITreeSort> m_Sortlist;

        public static TreeSortService Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new TreeSortService();
                }
                return s_Instance;
            }
        }

        private TreeSortService()
        {
            this.m_Sortlist = new List<ITreeSort>();
            this.m_Sortlist.Add(new DefaultSort());
            this.m_Sortlist.Add(new NameSort());
            this.m_Sortlist.Add(new CustomerSort());
            string name = PropertyService.Get("TreeSort", this.m_Sortlist[0].Name);
            foreach (ITreeSort its in this.m_Sortlist)
            {
                its.Checked = its.Name == name;
            }
        }

        public IEnumerable<ITreeSort> Sortlist
        {
            get { return this.m_Sortlist; }
        }

        /// <summary>
        /// 选中的排序方式；没有选中时为缺省方式。
        /// </summary>
        public ITreeSort CheckedTreeSort
        {
            get
            {
                foreach (ITreeSort its in this.m_Sortlist)
                {
                    if (its.Checked)
                    {
                        return its;
                    }
                }
                // If the saved name matched no mode, nothing is checked and the first mode
                // (DefaultSort) is returned.
                return this.m_Sortlist[0];
            }
            set
            {
                foreach (ITreeSort its in this.m_Sortlist)
                {
                    its.Checked = its == value;
                }
                // Setting null unchecks every mode without saving anything, after which the getter
                // falls back to the first mode.
                if (value != null)
                {
                    PropertyService.Set("TreeSort", value.Name);
                }
            }
        }
    }
}
