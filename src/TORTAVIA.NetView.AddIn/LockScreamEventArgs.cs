/*
 * Event arguments that carry a LockScreamState value, which can be set at construction or changed
 * later.
 */
using System;

namespace TORTAVIA.NetView.AddIn
{
    public class LockScreamEventArgs : EventArgs
    {
        private LockScreamState m_State;

        public LockScreamState State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public LockScreamEventArgs(LockScreamState state)
        {
            m_State = state;
        }
    }
}
