/*
 * Wraps the single integer dataRate reported by a notification, and declares the handler that
 * receives it with the sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifyDataRateEvent {
        public int dataRate;
        
        public _INetViewPlayEvents_NotifyDataRateEvent(int dataRate) {
            this.dataRate = dataRate;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifyDataRateEventHandler(object sender, _INetViewPlayEvents_NotifyDataRateEvent e);
}
