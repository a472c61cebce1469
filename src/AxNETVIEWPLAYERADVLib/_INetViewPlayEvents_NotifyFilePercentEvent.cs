/*
 * Wraps the integer percent from a file-progress notification; the constructor copies it without
 * range checks, and a handler receives it with a sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifyFilePercentEvent {
        public int percent;
        
        public _INetViewPlayEvents_NotifyFilePercentEvent(int percent) {
            this.percent = percent;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifyFilePercentEventHandler(object sender, _INetViewPlayEvents_NotifyFilePercentEvent e);
}
