/*
 * Offers the default sort order as an ITreeSort, ordering nodes with IDCompare and taking its name
 * from a resource string.
 */
using System.Collections.Generic;

using System.Text;
using TORTAVIA.NetView.AddIn;
using System.Collections;
using ICSharpCode.Core;

namespace TreeViewSorting
{
    public class DefaultSort : ITreeSort
    {
        #region ITreeSort 成员

        public IComparer Comparer
        {
            get
            {
                // Each read builds a new IDCompare instance.
                return new IDCompare();
            }
        }

        private bool m_Checked = false;
        public bool Checked
        {
            get
            {
                return m_Checked;
            }
            set
            {
                m_Checked = value;
            }
        }

        /// <summary>
        /// The display name is read from resources when the object is created and can be replaced
        /// through Name.
        /// </summary>
        private string m_Name=ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SixteenVideo.DefaultSorting");
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        #endregion
    }
}
