/*
 * Event-argument types for the player control. One carries a PlayState to handlers. The other
 * carries the MouseFunction being switched to, plus a settable CanChangeState flag that handlers
 * can read and write.
 */
namespace TORTAVIA.NetView.UI
{
    using System;
    using System.Windows.Forms;

    public class StateEventArgs : EventArgs
    {
        private PlayState m_State;

        public PlayState State
        {
            get { return m_State; }
        }

        public StateEventArgs(PlayState playState)
        {
            m_State = playState;
        }
    }

    public class MouseFunctionStateChangingEventArgs : EventArgs
    {
        private MouseFunction m_State;

        /// <summary>
        /// Starts true, so the flag stays true unless a handler sets it to false.
        /// </summary>
        private bool m_CanChangeState = true;

        public bool CanChangeState
        {
            get { return m_CanChangeState; }
            set { m_CanChangeState = value; }
        }

        public MouseFunctionStateChangingEventArgs(MouseFunction State)
        {
            m_State = State;
        }

        public MouseFunction MouseFunctionState
        {
            get { return m_State; }
        }
    }
}
