/*
 * Declares the managed side of two COM event sources: one reports duplex voice state, the other
 * reports mouse, keyboard and playback notifications from a player. Each source is an
 * IDispatch-only interface whose methods are matched by dispatch ID, not by name or order. Each
 * method also has a delegate with the same parameter list, so a managed handler can be written for
 * any one event.
 */
namespace NETVIEWPLAYERADVLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// InterfaceType 2 is InterfaceIsIDispatch and TypeLibType 0x1000 is FDispatchable, so callers
    /// reach this interface only through IDispatch::Invoke. The Guid must stay equal to the one the
    /// COM component uses for its event interface.
    /// </summary>
    [ComImport, Guid("B0312B11-ACD9-41EB-A596-4B514BEF0302"), TypeLibType((short) 0x1000), InterfaceType((short) 2)]
    public interface _IDuplexVoiceEvents
    {
        /// <summary>
        /// InternalCall together with ComImport means the runtime provides the body and forwards
        /// the call through COM. DispId 1 is the key Invoke matches, so renaming the method is
        /// harmless but renumbering breaks delivery.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void DuplexVoiceState([MarshalAs(UnmanagedType.BStr)] string puid, int nCurState, int errNum);
    }

    /// <summary>
    /// ComVisible(false) keeps this delegate out of any type library exported to COM, so it stays
    /// usable only from managed code.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IDuplexVoiceEvents_DuplexVoiceStateEventHandler([MarshalAs(UnmanagedType.BStr)] string puid, int nCurState, int errNum);

    /// <summary>
    /// Like the voice interface, this one is dispatch-only. It has its own Guid, and its IDs run
    /// from 1 to 0x11 without gaps.
    /// </summary>
    [ComImport, TypeLibType((short) 0x1000), Guid("6949E746-7C3E-4232-84A7-412C31E7050A"), InterfaceType((short) 2)]
    public interface _INetViewPlayEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void LButtonDown(int x, int y);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void LButtonUp(int x, int y);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void RButtonDown(int x, int y);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void RButtonUp(int x, int y);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseMove(int x, int y);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void LButtonDblClk();
        /// <summary>
        /// The attributes appear in a different order here, which changes nothing, since the DispId
        /// value alone picks the method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void KeyDown(int wParam, int lParm);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void KeyUp(int wParam, int lParm);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void NotifyPlatState(int PlatState);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void NotifyDataRate(int dataRate);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void NotifyFilePercent(int Percent);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void NotifyDataLoseRate(int dataloserate);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void NotifyMessage();
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        void NotifySelectRECT(int x, int y, int nWidth, int nHeight);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void MouseWheel(int wParam, int lParam);
        /// <summary>
        /// 0x10 is 16, which continues the sequence after 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        void NotifyParameter(int paramType, int lParam, int strParam);
        /// <summary>
        /// The BStr marshaling turns the incoming COM BSTR into a managed string.
        /// </summary>
        [DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)]
        void NotifySnapComplete([MarshalAs(UnmanagedType.BStr)] string path);
    }

    /// <summary>
    /// The delegates below are in alphabetical order, not in dispatch-ID order. Each one matches
    /// the parameters of the interface method named in its suffix.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_KeyDownEventHandler(int wParam, int lParm);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_KeyUpEventHandler(int wParam, int lParm);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_LButtonDblClkEventHandler();

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_LButtonDownEventHandler(int x, int y);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_LButtonUpEventHandler(int x, int y);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_MouseMoveEventHandler(int x, int y);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_MouseWheelEventHandler(int wParam, int lParam);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyDataLoseRateEventHandler(int dataloserate);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyDataRateEventHandler(int dataRate);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyFilePercentEventHandler(int Percent);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyMessageEventHandler();

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyParameterEventHandler(int paramType, int lParam, int strParam);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifyPlatStateEventHandler(int PlatState);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifySelectRECTEventHandler(int x, int y, int nWidth, int nHeight);

    /// <summary>
    /// The BStr attribute repeats the interface method's string marshaling, so both signatures stay
    /// identical.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_NotifySnapCompleteEventHandler([MarshalAs(UnmanagedType.BStr)] string path);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_RButtonDownEventHandler(int x, int y);

    [ComVisible(false)]
    public delegate void _INetViewPlayEvents_RButtonUpEventHandler(int x, int y);
}
