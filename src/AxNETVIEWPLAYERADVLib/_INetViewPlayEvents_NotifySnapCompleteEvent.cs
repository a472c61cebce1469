/*
 * Wraps the path string reported when a snap completes; the constructor stores it unchanged, null
 * included, for the handler declared below.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifySnapCompleteEvent {
        public string path;
        
        public _INetViewPlayEvents_NotifySnapCompleteEvent(string path) {
            this.path = path;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifySnapCompleteEventHandler(object sender, _INetViewPlayEvents_NotifySnapCompleteEvent e);
}
