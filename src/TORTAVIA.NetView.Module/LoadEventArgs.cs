/*
 * Progress event data: Percent is fixed by the constructor and not range-checked, while
 * Description starts as an empty string and can be set only from inside this assembly.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    public class LoadEventArgs : EventArgs
    {
        private int m_Percent;
        public int Percent
        {
            get
            {
                return m_Percent;
            }
        }

        private string m_Description = string.Empty;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            internal set { m_Description = value;}
        }
        public LoadEventArgs(int percent)
        {
            m_Percent = percent;
        }
    }
}
