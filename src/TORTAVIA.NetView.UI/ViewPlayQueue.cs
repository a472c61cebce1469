/*
 * A queue of playable videos keyed by VideoNo. Adding ignores null and duplicates, and removing
 * works by video number. Head returns the first stored video whose number is not in
 * QueueManager.ExcludeList.
 */
using System;
using System.Collections.Generic;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 概要:增加一个视频自动变化队列
    /// </summary>
    public class ViewPlayQueue : AbstractViewPlayQueue
    {
        /// <summary>
        /// 增加一个新的视频
        /// </summary>
        /// <param name="ViewPlay">要添加的视频</param>
        /// <returns>如果要添加的视频已经在这个队列里面了，那么不添加，返回假；否则添加并返回真</returns>
        public override bool Add(IPlay ViewPlay)
        {
            // Keyed on VideoNo, so a second IPlay with the same number is rejected even when it is
            // a different object.
            if (ViewPlay != null && !m_Queue.ContainsKey(ViewPlay.VideoNo))
            {
                this.m_Queue.Add(ViewPlay.VideoNo, ViewPlay);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 队列头部的视频
        /// </summary>
        public override IPlay Head
        {
            get
            {
                // Follows the enumeration order of m_Queue.Values. Returns null when the queue is
                // empty or every video is excluded.
                foreach (IPlay p in m_Queue.Values)
                {
                    if (!QueueManager.ExcludeList.Contains(p.VideoNo))
                    {
                        return p;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 概括：移除队列里面的某个指定的视频
        /// </summary>
        /// <param name="ViewPlay"></param>
        /// <returns></returns>
        public override bool Remove(IPlay ViewPlay)
        {
            // Matches by VideoNo, so any IPlay with the same number removes the stored entry.
            if (ViewPlay != null && this.m_Queue.ContainsKey(ViewPlay.VideoNo))
            {
                m_Queue.Remove(ViewPlay.VideoNo);
                return true;
            }
            return false;
        }

    }
}
