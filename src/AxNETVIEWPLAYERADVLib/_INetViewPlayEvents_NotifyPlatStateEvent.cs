/*
 * Wraps the single integer platState from a notification, copied unchanged by the constructor, and
 * declares the handler that receives it with a sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifyPlatStateEvent {
        public int platState;
        
        public _INetViewPlayEvents_NotifyPlatStateEvent(int platState) {
            this.platState = platState;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifyPlatStateEventHandler(object sender, _INetViewPlayEvents_NotifyPlatStateEvent e);
}
