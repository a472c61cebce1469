/*
 * Carries three integers from a parameter notification, paramType, lParam and strParam, which is
 * an int like the others rather than text; the constructor copies them unchanged.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    /// <summary>
    /// The handler declared below receives these three values together with the sender.
    /// </summary>
    public class _INetViewPlayEvents_NotifyParameterEvent {
        public int paramType;
        public int lParam;
        public int strParam;
        
        public _INetViewPlayEvents_NotifyParameterEvent(int paramType, int lParam, int strParam) {
            this.paramType = paramType;
            this.lParam = lParam;
            this.strParam = strParam;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifyParameterEventHandler(object sender, _INetViewPlayEvents_NotifyParameterEvent e);
}
