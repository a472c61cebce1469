/*
 * Passes meeting notifications to subscribers through three static events. Each On... method wraps
 * its IDs in NetMeetingEventArgs and hands them to Raise, which calls the delegate with a null
 * sender when there is at least one subscriber. Only MeetingEnded carries a user ID; the other two
 * pass null.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 视频会议通知（52063、52065、52067）的分发
    /// </summary>
    public static class NetMeetingService
    {
        /// <summary>
        /// 会议成员状态改变，参数为会议ID
        /// </summary>
        public static event EventHandler<NetMeetingEventArgs> MeetingUserStateChanged;

        /// <summary>
        /// 会议结束
        /// </summary>
        public static event EventHandler<NetMeetingEventArgs> MeetingEnded;

        /// <summary>
        /// 会议的摄像头列表改变
        /// </summary>
        public static event EventHandler<NetMeetingEventArgs> MeetingCameraListChanged;

        public static void OnMeetingUserStateChanged(string meetingId)
        {
            Raise(MeetingUserStateChanged, new NetMeetingEventArgs(meetingId, null));
        }

        public static void OnMeetingEnded(string userId, string meetingId)
        {
            Raise(MeetingEnded, new NetMeetingEventArgs(meetingId, userId));
        }

        public static void OnMeetingCameraListChanged(string meetingId)
        {
            Raise(MeetingCameraListChanged, new NetMeetingEventArgs(meetingId, null));
        }

        /// <summary>
        /// Receives the event's delegate value at call time, so a handler removed after that still
        /// runs for this raise; the null check skips events that have no subscribers.
        /// </summary>
        private static void Raise(EventHandler<NetMeetingEventArgs> handler, NetMeetingEventArgs e)
        {
            if (handler != null)
            {
                // The sender is always null because the events are static.
                handler(null, e);
            }
        }
    }

    /// <summary>
    /// 会议通知的参数
    /// </summary>
    public class NetMeetingEventArgs : EventArgs
    {
        /// <summary>
        /// Both fields are fixed at construction and may be null if null was passed in.
        /// </summary>
        private string m_MeetingID;
        private string m_UserID;

        public NetMeetingEventArgs(string meetingId, string userId)
        {
            m_MeetingID = meetingId;
            m_UserID = userId;
        }

        public string MeetingID
        {
            get { return m_MeetingID; }
        }

        /// <summary>
        /// 结束会议的用户ID（仅会议结束时）
        /// </summary>
        public string UserID
        {
            get { return m_UserID; }
        }
    }

    /// <summary>
    /// 会议中改变的摄像头
    /// </summary>
    public class MeetingCameraChangedItem
    {
    }
}
