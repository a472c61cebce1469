/*
 * Data types for annunciator alarms: the alarm type and state enums, an Annunciate record holding
 * the device, times, review and acknowledgement details, and an event argument that pairs an
 * Annunciate with a reported state. The record only stores what callers set and checks nothing. A
 * new record starts in the Raise state, with every text field empty and both the review and
 * acknowledgement flags false.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 报警类别
    /// </summary>
    public enum AnnunciateType
    {
        /// <summary>
        /// 报警器报警
        /// </summary>
        Annunciate
    }

    /// <summary>
    /// 报警状态，数值即协议中的state/Action
    /// </summary>
    public enum AnnunciateState
    {
        /// <summary>清除</summary>
        Clear = 0,
        /// <summary>发生</summary>
        Raise = 1,
        /// <summary>
        /// Call is an alias with the same value 1 as Raise, so a value of 1 equals both, and
        /// ToString may give either name.
        /// </summary>
        Call = Raise,
        /// <summary>解除（从报警列表中移去）</summary>
        Release = 2
    }

    /// <summary>
    /// 报警器的一次报警
    /// </summary>
    public class Annunciate
    {
        private AnnunciateDevice m_AnnunciateDevice;
        /// <summary>
        /// Every string field below starts as the empty string rather than null, so unset values
        /// can be read without null checks.
        /// </summary>
        private AnnunciateType m_Name = AnnunciateType.Annunciate;
        private string m_ChildType = string.Empty;
        /// <summary>
        /// Times are kept as the strings supplied and are never parsed here.
        /// </summary>
        private string m_AnnunciateTime = string.Empty;
        /// <summary>
        /// A new record counts as raised until a caller changes the state.
        /// </summary>
        private AnnunciateState m_AnnunciateState = AnnunciateState.Raise;
        private string m_AnnuncuateReleaseTime = string.Empty;
        private string m_CheckerID = string.Empty;
        private string m_Checker = string.Empty;
        private string m_CheckTime = string.Empty;
        private string m_Check_Content = string.Empty;
        /// <summary>
        /// The review flag and the acknowledgement flag below are independent; nothing here ties
        /// either one to its matching time or person fields.
        /// </summary>
        private bool m_IsChecked;
        private bool m_IsAnnunciateAffirm;
        private string m_AnnunciateAffirmTime = string.Empty;
        private string m_AffirmUserName = string.Empty;

        /// <summary>
        /// 报警的设备
        /// </summary>
        public AnnunciateDevice AnnunciateDevice
        {
            get { return m_AnnunciateDevice; }
            set { m_AnnunciateDevice = value; }
        }

        public AnnunciateType Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// 报警子类型（事件类型）
        /// </summary>
        public string ChildType
        {
            get { return m_ChildType; }
            set { m_ChildType = value; }
        }

        /// <summary>
        /// 报警时间
        /// </summary>
        public string AnnunciateTime
        {
            get { return m_AnnunciateTime; }
            set { m_AnnunciateTime = value; }
        }

        public AnnunciateState AnnunciateState
        {
            get { return m_AnnunciateState; }
            set { m_AnnunciateState = value; }
        }

        /// <summary>
        /// 清除时间
        /// </summary>
        public string AnnuncuateReleaseTime
        {
            get { return m_AnnuncuateReleaseTime; }
            set { m_AnnuncuateReleaseTime = value; }
        }

        /// <summary>
        /// 复核人ID
        /// </summary>
        public string CheckerID
        {
            get { return m_CheckerID; }
            set { m_CheckerID = value; }
        }

        /// <summary>
        /// 复核人
        /// </summary>
        public string Checker
        {
            get { return m_Checker; }
            set { m_Checker = value; }
        }

        /// <summary>
        /// 复核时间
        /// </summary>
        public string CheckTime
        {
            get { return m_CheckTime; }
            set { m_CheckTime = value; }
        }

        /// <summary>
        /// 复核内容
        /// </summary>
        public string Check_Content
        {
            get { return m_Check_Content; }
            set { m_Check_Content = value; }
        }

        /// <summary>
        /// 是否已复核
        /// </summary>
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value; }
        }

        /// <summary>
        /// 是否已确认
        /// </summary>
        public bool IsAnnunciateAffirm
        {
            get { return m_IsAnnunciateAffirm; }
            set { m_IsAnnunciateAffirm = value; }
        }

        /// <summary>
        /// 确认时间
        /// </summary>
        public string AnnunciateAffirmTime
        {
            get { return m_AnnunciateAffirmTime; }
            set { m_AnnunciateAffirmTime = value; }
        }

        /// <summary>
        /// 确认人
        /// </summary>
        public string AffirmUserName
        {
            get { return m_AffirmUserName; }
            set { m_AffirmUserName = value; }
        }
    }

    /// <summary>
    /// 报警事件参数
    /// </summary>
    public class AnnunciateEventArgs : EventArgs
    {
        private Annunciate m_Annunciate;
        /// <summary>
        /// The reported state is stored apart from the record's own AnnunciateState, so the two can
        /// differ.
        /// </summary>
        private AnnunciateState m_AnnunciateState;

        public AnnunciateEventArgs(Annunciate annunciate, AnnunciateState state)
        {
            m_Annunciate = annunciate;
            m_AnnunciateState = state;
        }

        public Annunciate Annunciate
        {
            get { return m_Annunciate; }
        }

        public AnnunciateState AnnunciateState
        {
            get { return m_AnnunciateState; }
        }
    }
}
