/*
 * Holds a single LinearGradient value, read and written through one property with no checks.
 */
using Garnebex.IBuilder.UI.FlowChart.Structon;

namespace TORTAVIA.NetView.AddIn
{
    class DeviceInfo
    {
        private LinearGradient m_LinearGradient;
        public LinearGradient LinearGradient
        {
            set { m_LinearGradient = value; }
            get { return m_LinearGradient; }
        }
    }
}
