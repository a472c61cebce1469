namespace AxNETVIEWPLAYERADVLib {
    
    
    /// <summary>
    /// Declares the handler for RButtonDown notifications, taking a sender and the event object.
    /// </summary>
    public delegate void _INetViewPlayEvents_RButtonDownEventHandler(object sender, _INetViewPlayEvents_RButtonDownEvent e);
}
