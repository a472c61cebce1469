/*
 * Carries the two integers that come with a key-up notification, and declares the handler that
 * receives them together with a sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_KeyUpEvent {
        public int wParam;
        public int lParm;
        
        public _INetViewPlayEvents_KeyUpEvent(int wParam, int lParm) {
            this.wParam = wParam;
            this.lParm = lParm;
        }
    }
    
    public delegate void _INetViewPlayEvents_KeyUpEventHandler(object sender, _INetViewPlayEvents_KeyUpEvent e);
}
