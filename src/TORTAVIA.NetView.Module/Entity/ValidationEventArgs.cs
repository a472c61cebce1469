/*
 * Event data carrying a read-only description that is fixed when the arguments are created.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    public class ValidationEventArgs:EventArgs
    {
        private string m_Description;

        public string Description
        {
            get { return m_Description; }
        }

        public ValidationEventArgs(string description)
        {
            this.m_Description = description;
        }
    }
}
