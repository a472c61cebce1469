/*
 * Event data carrying the Role tied to a control contest; the parameterless constructor leaves
 * User null.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    public class ConntrolContestEventArgs:EventArgs
    {
        private Role m_User;

        public ConntrolContestEventArgs()
        {
        }

        public ConntrolContestEventArgs(Role user)
        {
            m_User = user;
        }

        public Role User
        {
            get { return m_User; }
        }
    }
}
