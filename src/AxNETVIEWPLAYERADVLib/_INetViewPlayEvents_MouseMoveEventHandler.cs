namespace AxNETVIEWPLAYERADVLib {
    
    /// <summary>
    /// Declares the handler for MouseMove notifications, taking a sender and the event object.
    /// </summary>
    public delegate void _INetViewPlayEvents_MouseMoveEventHandler(object sender, _INetViewPlayEvents_MouseMoveEvent e);
}
