/*
 * Cycles a patrol list across a fixed set of panes on a WinForms timer. StartPatrol needs an
 * owner, at least one node and at least one pane; it plays the first round at once and then starts
 * the timer, and each tick plays the next round. StopPatrol stops the timer and clears only the
 * panes this patrol still holds. One cursor, m_NextNode, is shared by all panes, so each round
 * hands consecutive nodes to the panes in list order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 定时巡回: 每隔 PatrolInterval 秒, 在 VideoNOList 所列的窗格(从0起的序号)中依次播放巡回列表的下一个摄像机(和预置位)
    /// </summary>
    public class IntervalPatrol : AbstractPatrol
    {
        private int m_PatrolInterval;
        private List<int> m_VideoNOList;
        /// <summary>
        /// Index of the next node to hand out; it wraps to 0 and increments m_PatrolCount when it
        /// passes the end of the list.
        /// </summary>
        private int m_NextNode;
        private readonly Timer m_Timer = new Timer();

        public IntervalPatrol(List<PatrolNode> PatrolList, int PatrolInterval, List<int> VideoNOList)
            : base(PatrolList ?? new List<PatrolNode>())
        {
            m_VideoNOList = VideoNOList ?? new List<int>();
            this.PatrolInterval = PatrolInterval;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        /// <summary>
        /// 巡回间隔(秒)
        /// </summary>
        public int PatrolInterval
        {
            get { return m_PatrolInterval; }
            set
            {
                // Values below 1 become 1, so 0 or -5 gives a 1000 ms timer and 30 gives 30000 ms.
                m_PatrolInterval = Math.Max(1, value);
                m_Timer.Interval = m_PatrolInterval * 1000;
            }
        }

        /// <summary>
        /// 巡回使用的窗格序号(从0起)
        /// </summary>
        public IList<int> VideoNOList
        {
            get { return m_VideoNOList; }
        }

        private ControlViewPlay Window(int index)
        {
            if (m_Owner == null || index < 0 || index >= m_Owner.Items.Count) return null;
            return m_Owner.Items[index];
        }

        public override bool StartPatrol()
        {
            if (IsPatroling) return true;
            if (m_Owner == null || m_PatrolList.Count == 0 || m_VideoNOList.Count == 0) return false;
            m_NextNode = 0;
            m_PatrolCount = 0;
            OnStartedPatrol(this, EventArgs.Empty);
            PatrolNextNode();
            m_Timer.Start();
            return true;
        }

        public override bool StopPatrol()
        {
            if (!IsPatroling) return false;
            m_Timer.Stop();
            foreach (int index in m_VideoNOList)
            {
                ControlViewPlay cvp = Window(index);
                // Panes that another patrol has since taken over are left playing.
                if (cvp != null && cvp.LivePlayer.Patrolor == this)
                {
                    cvp.LivePlayer.StopPatrol();
                    cvp.LivePlayer.StopVideo();
                }
            }
            OnStopedPatrol(this, EventArgs.Empty);
            return true;
        }

        public override void PatrolNextNode()
        {
            if (m_PatrolList.Count == 0) return;
            foreach (int index in m_VideoNOList)
            {
                ControlViewPlay cvp = Window(index);
                if (cvp == null) continue;
                // Example: with 5 nodes and panes [0, 2], the rounds play nodes 0,1 then 2,3 then
                // 4,0, and the wrap counts one completed pass. A missing pane is skipped without
                // using up a node.
                if (m_NextNode >= m_PatrolList.Count)
                {
                    m_NextNode = 0;
                    m_PatrolCount++;
                }
                PatrolNode node = m_PatrolList[m_NextNode++];
                // A failure in one pane is logged, so the remaining panes still get their nodes.
                try
                {
                    cvp.PlayPatrol(this, node, m_Name);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
            OnPatroling(this, EventArgs.Empty);
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            if (IsPatroling) PatrolNextNode();
        }
    }
}
