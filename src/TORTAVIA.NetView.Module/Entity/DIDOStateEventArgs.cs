/*
 * Event data holding a single DIDOState, which is set only through the constructor and exposed
 * read-only.
 */
namespace TORTAVIA.NetView.Module.Entity
{
    using System;

    /// <summary>
    /// 用于告警、报警、开关量事件消息状态的EventArgs
    /// </summary>
    public class DIDOStateEventArgs : EventArgs
    {       
        private DIDOState m_State;
        public DIDOState State
        {
            get { return m_State; }
        }
        public DIDOStateEventArgs(DIDOState state)
        {
            m_State = state;
        }
    }
}
