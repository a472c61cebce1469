/*
 * Pairs two flags, affirmed and cleaned, into a value type that describes where an alarm stands;
 * the four static presets cover every combination.
 */
namespace TORTAVIA.NetView.Module 
{
    /// <summary>
    /// 报警状态
    /// </summary>
    public struct AlarmState
    {
        public static AlarmState NewAlarm = new AlarmState(false, false);
        public static AlarmState AffirmedAlarm = new AlarmState(true,false);
        /// <summary>
        /// This preset is cleaned but not affirmed. The presets are mutable static fields, and
        /// assigning one to a variable copies the struct.
        /// </summary>
        public static AlarmState UnAffirmedAlarm = new AlarmState(false, true);
        public static AlarmState CleanedAlarm = new AlarmState(true, true);

        private bool m_Affirmed;
        private bool m_Cleaned;

        public AlarmState(bool affirmed,bool cleaned)
        {
            m_Affirmed = affirmed;
            m_Cleaned = cleaned;
        }

        public bool Affirmed
        {
            get
            {
                return m_Affirmed;
            }
            set
            {
                m_Affirmed = value;
            }
        }

        public bool Cleaned
        {
            get
            {
                return m_Cleaned;
            }
            set
            {
                m_Cleaned = value;
            }
        }
    }
}
