/*
 * Event data carrying one connection-state flag, set by the constructor and read-only afterwards.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    public class ConnStateEventArgs : EventArgs
    {
        private bool m_State;
        public bool State
        {
            get
            {
                return m_State;
            }
        }
        public ConnStateEventArgs(bool mState)
        {
            m_State = mState;
        }
    }
}
