/*
 * Carries the two integers that come with a mouse-wheel notification, and declares the handler
 * that receives them together with a sender object.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_MouseWheelEvent {
        public int wParam;
        public int lParam;
        
        public _INetViewPlayEvents_MouseWheelEvent(int wParam, int lParam) {
            this.wParam = wParam;
            this.lParam = lParam;
        }
    }
    
    public delegate void _INetViewPlayEvents_MouseWheelEventHandler(object sender, _INetViewPlayEvents_MouseWheelEvent e);
}
