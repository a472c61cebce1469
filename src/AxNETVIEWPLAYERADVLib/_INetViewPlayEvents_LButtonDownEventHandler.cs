namespace AxNETVIEWPLAYERADVLib {
    
    /// <summary>
    /// Declares the handler for LButtonDown notifications, taking a sender and the event object.
    /// </summary>
    public delegate void _INetViewPlayEvents_LButtonDownEventHandler(object sender, _INetViewPlayEvents_LButtonDownEvent e);
}
