/*
 * Carries a selected rectangle as a position x, y and a size nWidth, nHeight.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    
    public class _INetViewPlayEvents_NotifySelectRECTEvent {
        public int x;
        public int y;
        public int nWidth;
        public int nHeight;
        
        /// <summary>
        /// The values are stored exactly as given, so zero or negative sizes pass through unchanged
        /// to any handler.
        /// </summary>
        public _INetViewPlayEvents_NotifySelectRECTEvent(int x, int y, int nWidth, int nHeight) {
            this.x = x;
            this.y = y;
            this.nWidth = nWidth;
            this.nHeight = nHeight;
        }
    }
    
    public delegate void _INetViewPlayEvents_NotifySelectRECTEventHandler(object sender, _INetViewPlayEvents_NotifySelectRECTEvent e);
}
