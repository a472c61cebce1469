/*
 * Offers sorting by node text as an ITreeSort. It is backed by one TextCompare built in the
 * constructor and takes its display name from resources.
 */
using System.Collections.Generic;

using System.Text;
using TORTAVIA.NetView.AddIn;
using System.Collections;
using ICSharpCode.Core;

namespace TreeViewSorting
{
    public class NameSort : ITreeSort
    {
        public NameSort()
        {
            compare = new TextCompare();
        }

        TextCompare compare = null;
        #region ITreeSort 成员

        public IComparer Comparer
        {
            get
            {
                // The same TextCompare instance is returned on every read, unlike the other sorts,
                // which build a new comparer each time.
                return compare;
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

        private string m_Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SixteenVideo.NameSorting");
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
