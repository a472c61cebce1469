/*
 * Offers the customer sort order as an ITreeSort. It prepares DeviceSequence when constructed and
 * hands out a CustomerCompare, along with a display name from resources and a Checked flag.
 */
using System.Collections.Generic;

using System.Text;
using TORTAVIA.NetView.AddIn;
using System.Collections;
using ICSharpCode.Core;

namespace TreeViewSorting
{
    public class CustomerSort : ITreeSort
    {    
        /// <summary>
        /// 初始化时，检查序列
        /// </summary>
        public CustomerSort()
        {
            // Init(false) runs once per instance, and its result decides whether Comparer can be
            // used.
            initFlag = DeviceSequence.Instance.Init(false);
        }

        #region ITreeSort 成员
        private bool initFlag = false;  
        public IComparer Comparer
        {
            get
            {
                // If the sequence setup failed, callers receive null instead of a comparer;
                // otherwise each read builds a new CustomerCompare.
                if (!initFlag)
                    return null;
            
                return new CustomerCompare();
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

        private string m_Name = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SixteenVideo.CustomerSorting");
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
