/*
 * Read-only event data for a kick notice: the KickType reason, the Role involved, and whether the
 * notice actually removed the user; only code in this assembly can create it.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
	public class KickedEventArgs : EventArgs
	{
		private KickType m_Reason;
		public KickType Reason
		{
			get
			{
				return m_Reason;
			}
		}

		private Role m_User=null;//谁被T出
		public Role User
		{
			get
			{
				return m_User;
			}
		}

        /// <summary>
        /// Protocol50607Register passes isKicked as false only for NotifyControlContest.
        /// </summary>
        internal KickedEventArgs(KickType reason, Role user,bool isKicked)
		{
			m_Reason = reason;
            m_IsKicked = isKicked;
			m_User = user;
		}

        /// <summary>
        /// 是否被踢退出
        /// </summary>
        private bool m_IsKicked;
        /// <summary>
        /// 是否被踢退出
        /// </summary>
        public bool IsKicked
        {
            get { return m_IsKicked; }
        }
	}
}
