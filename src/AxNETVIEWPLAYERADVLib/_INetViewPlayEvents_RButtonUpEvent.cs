/*
 * Declares the handler for RButtonUp notifications, taking a sender and the event object.
 */
namespace AxNETVIEWPLAYERADVLib {
    
    public delegate void _INetViewPlayEvents_RButtonUpEventHandler(object sender, _INetViewPlayEvents_RButtonUpEvent e);
}
