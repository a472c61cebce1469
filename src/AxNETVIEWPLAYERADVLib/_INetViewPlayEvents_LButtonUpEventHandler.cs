namespace AxNETVIEWPLAYERADVLib {
    
    
    /// <summary>
    /// Declares the handler for LButtonUp notifications, taking a sender and the event object.
    /// </summary>
    public delegate void _INetViewPlayEvents_LButtonUpEventHandler(object sender, _INetViewPlayEvents_LButtonUpEvent e);
}
