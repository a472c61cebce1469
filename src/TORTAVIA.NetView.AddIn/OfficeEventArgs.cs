/*
 * Event data carrying one Office. The constructor replaces the field's default instance, so Item
 * is exactly the argument passed, even null.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class OfficeEventArgs : EventArgs
    {
        private Office m_Item = new Office();

        public OfficeEventArgs(Office o)
        {
            this.m_Item = o;
        }

        public Office Item
        {
            get { return this.m_Item; }
        }
    }
}
