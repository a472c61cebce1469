/*
 * Defines the two request kinds the alarm search sends. Each subclass only supplies the protocol
 * number and request node name that ProtocolConditions turns into XML, and publishes the name of
 * the table its response is read from. AlarmQuery carries the time span and alarm type picked in
 * the list's condition bar.
 */
using SearchAddIns.Core;

namespace SearchAddIns.AlarmSearch
{
    /// <summary>
    /// 编码器通道上设备（摄像机、开关量等）的历史告警查询：
    /// 51413 ALARM_HISTORY_QUERY，应答表 ALARM_HISTORY_QUERY_RES
    /// </summary>
    public class AlarmConditions : ProtocolConditions
    {
        /// <summary>
        /// AlarmList.AddResult looks up this table when the condition is an AlarmConditions; a
        /// response without it adds no rows.
        /// </summary>
        public const string ResultTable = "ALARM_HISTORY_QUERY_RES";

        protected override string ProtocolID
        {
            get { return "51413"; }
        }

        protected override string NodeName
        {
            get { return "ALARM_HISTORY_QUERY"; }
        }
    }

    /// <summary>
    /// 其他设备（编码器、服务器等）的告警，即设备异常的历史查询：
    /// 55125 DEVICE_EXCEPTION_QUERY，应答表 DEVICE_EXCEPTION_QUERY_RES
    /// </summary>
    public class OtherDeviceAlarmConditions : ProtocolConditions
    {
        /// <summary>
        /// Used for every condition that is not an AlarmConditions, since AddResult only tests for
        /// that one type.
        /// </summary>
        public const string ResultTable = "DEVICE_EXCEPTION_QUERY_RES";

        protected override string ProtocolID
        {
            get { return "55125"; }
        }

        protected override string NodeName
        {
            get { return "DEVICE_EXCEPTION_QUERY"; }
        }
    }

    /// <summary>
    /// 告警查询的时间段和告警类型
    /// </summary>
    public class AlarmQuery
    {
        /// <summary>
        /// A plain holder with no checks of its own; AlarmList rejects a begin time later than the
        /// end time before a search starts.
        /// </summary>
        private System.DateTime m_BeginTime;
        private System.DateTime m_EndTime;
        private TORTAVIA.NetView.Module.IIDName m_AlarmType;

        public System.DateTime BeginTime
        {
            get { return m_BeginTime; }
            set { m_BeginTime = value; }
        }

        public System.DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        /// <summary>
        /// 告警类型，ID 为 "-1"（AllFaultType）或 "0"（AllExceptionType）时为全部类型
        /// </summary>
        public TORTAVIA.NetView.Module.IIDName AlarmType
        {
            get { return m_AlarmType; }
            set { m_AlarmType = value; }
        }
    }
}
