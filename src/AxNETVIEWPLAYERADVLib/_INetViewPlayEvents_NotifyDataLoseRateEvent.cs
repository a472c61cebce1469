/*
 * Wraps the single integer dataloserate reported by a notification, and declares the handler
 * signature that receives it along with the sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifyDataLoseRateEvent {
        public int dataloserate;
        
        public _INetViewPlayEvents_NotifyDataLoseRateEvent(int dataloserate) {
            this.dataloserate = dataloserate;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifyDataLoseRateEventHandler(object sender, _INetViewPlayEvents_NotifyDataLoseRateEvent e);
}
