/*
 * Carries the two integers that come with a key-down notification, and declares the handler that
 * receives them together with a sender.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_KeyDownEvent {
        public int wParam;
        public int lParm;
        
        public _INetViewPlayEvents_KeyDownEvent(int wParam, int lParm) {
            this.wParam = wParam;
            this.lParm = lParm;
        }
    }
    
    public delegate void _INetViewPlayEvents_KeyDownEventHandler(object sender, _INetViewPlayEvents_KeyDownEvent e);
}
