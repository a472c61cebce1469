/*
 * Concrete layout strategy that picks the play window to receive the next video and switches the
 * owner to a layout containing a given window. GetFreeViewPlay works through a chain of cases:
 * focused mode, then the selected idle window, then the head of the wait queue, then a round-robin
 * over the current layout when layouts are locked. The round-robin position is reset whenever the
 * owner reports a layout change.
 */
using System;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    public class Strategy : AbstractStrategy
    {
        public Strategy(ViewPlayManager owner)
            : base(owner)
        {
            // Subscribed once in the constructor; the handler restarts the round-robin at the
            // first window of the new layout.
            m_Owner.LayoutChanged += new EventHandler(m_Owner_LayoutChanged);
        }

        private void m_Owner_LayoutChanged(object sender, EventArgs e)
        {
            LockLayoutViewPlayIndex = 0;
        }

        /// <summary>
        /// 获取空闲的通道
        /// </summary>
        /// <returns></returns>
        public override IPlay GetFreeViewPlay()
        {
            IPlay viewPlay = m_Owner.SelectedItem as IPlay;
            Control selectedControl = viewPlay as Control;

            #region 焦点播放
            // In focused mode only the selected window is used, and a missing or patrolling
            // selection yields null so nothing is played.
            if (m_IsFocusedPlay)
            {
                if (viewPlay != null && !viewPlay.IsPatroling)
                {
                    return viewPlay;
                }
                else
                {
                    return null;
                }
            }
            #endregion

            #region 处理当前处于全播状态下的情况。
            if (Owner.CurrentLayout is FullScreenLayoutOne)
            {
                // Leaves the single full-screen layout first, so the checks below run against the
                // multi-window layout.
                Owner.CurrentLayout = Owner.ExchangeLayout;
            }
            #endregion

            #region 如果当前选中的播放窗口不在播放中，且当前布局里有这个播放窗口，则返回这个播放窗口
            if (!viewPlay.IsPlaying && CurrentLayout.Controls.IndexOf(selectedControl) >= 0)
            {
                return viewPlay;
            }
            #endregion

            #region 获取当前需要显示的播放窗口，并获取这个播放窗口所属的布局
            // The next candidate is the head of the wait queue.
            viewPlay = m_Owner.QueueManager.WaitHead;
            selectedControl = viewPlay as Control;
            #endregion

            #region 如果需要播放的窗口没播放，而且当前布局里有这个窗口，而且这个窗口电源是开的，那么直接播放这个窗口
            if (viewPlay != null && CurrentLayout.Controls.IndexOf(selectedControl) >= 0 && selectedControl.Visible)
            {
                return viewPlay;
            }
            #endregion

            #region 当右边窗口模式非锁定窗口模式        
            if (viewPlay != null && !m_LockLayout)
            {
                AbstractLayoutEngine tempLayout = CurrentLayout;
                // Steps forward through the layouts until one holds the waiting window or the
                // owner is back at the layout it started from.
                m_Owner.CurrentLayout = NextLayout;
                while (CurrentLayout.Controls.IndexOf(selectedControl) < 0)
                {
                    m_Owner.CurrentLayout = NextLayout;
                    if (m_Owner.CurrentLayout == tempLayout)
                    {
                        break;
                    }
                }

                if (CurrentLayout.Controls.IndexOf(selectedControl) < 0)
                {
                    // When the layout reached does not hold the waiting window, its last window is
                    // used instead.
                    viewPlay = CurrentLayout.Controls[CurrentLayout.Controls.Count - 1] as IPlay;
                }
                return viewPlay;
            }
            #endregion

            #region 右边显示模式，是为锁定窗口模式
            if (m_LockLayout)
            {
                IPlay resultViewPlay = null;
                int i = 0;
                while (i < CurrentLayout.Count)
                {
                    // Example: with four windows and the index at 5, window 5 % 4 = 1 is inspected
                    // and the index moves to 6. Patrolling windows are skipped, and the first
                    // window whose video number is in the play or wait queue ends the search;
                    // after CurrentLayout.Count attempts the last inspected window is returned.
                    resultViewPlay = CurrentLayout.Controls[(LockLayoutViewPlayIndex++) % CurrentLayout.Controls.Count] as IPlay;

                    if (resultViewPlay.IsPatroling)
                    {
                        i++;
                        continue;
                    }

                    if (m_Owner.QueueManager.PlayQueue.ContainsKey(resultViewPlay.VideoNo)
                        || m_Owner.QueueManager.WaitQueue.ContainsKey(resultViewPlay.VideoNo))
                    {
                        break;
                    }
                    else
                    {
                        i++;
                    }
                }
                return resultViewPlay;
            }
            #endregion
            #region 其余情况下使用当前选中的播放窗口播放，若其正在轮巡则不播放

            // Reached only when layouts are not locked and the wait queue gave no window.
            viewPlay = m_Owner.SelectedItem as IPlay;
            if (viewPlay.IsPatroling)
            {
                return null;
            }
            else
            {
                return viewPlay;
            }

            #endregion
        }

        /// <summary>
        /// 跳转到包含指定ViewPlay的布局
        /// </summary>
        /// <param name="ViewPlay">指定的ViewPlay</param>
        public override void GotoLayout(Control ViewPlay)
        {
            AbstractLayoutEngine layout = GetFirstLayoutByViewPlay(ViewPlay);
            if (layout != null)
            {
                m_Owner.CurrentLayout = layout;
            }
        }
    }
}
