/*
 * Declares the duplex voice COM interface, the two COM classes that back it and IExtendNetView,
 * and an event sink that turns voice-state events into a .NET delegate call. Callers use
 * DuplexVoiceClass through IDuplexVoice, and each method is an extern stub that the runtime
 * forwards to the COM object, with strings marshalled as BSTR. Events go the other way: the sink
 * implements the event interface, and its DuplexVoiceState method passes its three arguments to
 * whatever delegate it holds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace NETVIEWPLAYERADVLib
{
	/// <summary>
	/// Each method's DispId here matches the DispId on the same method in DuplexVoiceClass below,
	/// so both declarations describe the same dispatch members.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("7B2B4F2F-BC14-442A-960D-484DEAAE2DD1")]
	public interface IDuplexVoice
	{
		/// <summary>
		/// The center address and port go to the COM object as they are, and no managed check is
		/// made on either value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		void DuplexInit([MarshalAs(UnmanagedType.BStr)] string pszCenterIP, int nPort);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(2)]
		void DuplexRelease();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(3)]
		void DuplexStartVoiceCom([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		void DuplexStopVoiceCom([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(7)]
		void DuplexWithClerkStart([MarshalAs(UnmanagedType.BStr)] string pszClerkID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(8)]
		void DuplexWithClerkStop([MarshalAs(UnmanagedType.BStr)] string pszClerkID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(9)]
		void DuplexSetUserName([MarshalAs(UnmanagedType.BStr)] string strUserName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(10)]
		void DuplexStartBroadCast([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(11)]
		void DuplexStopBroadCast();

		/// <summary>
		/// The link mode is passed as a raw int, and nothing on the managed side limits its range.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(12)]
		void DuplexSetAudioLinkMode(int linkmode);
	}
	/// <summary>
	/// The ComSourceInterfaces string is a list of event interface names ended by a double null, as
	/// the attribute expects. ClassInterfaceType.None means members are reached only through the
	/// interfaces listed in the class declaration.
	/// </summary>
	[ComSourceInterfaces("NETVIEWPLAYERADVLib._IDuplexVoiceEvents\0\0")]
	[TypeLibType(2)]
	[Guid("5D3BA10D-2A29-4A89-B8F8-9FCA8B84BF9C")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class DuplexVoiceClass : IDuplexVoice, DuplexVoice, _IDuplexVoiceEvents_Event
	{
		/// <summary>
		/// These methods have no managed body; InternalCall with the Runtime code type makes the
		/// runtime route each call to the COM object behind this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		public virtual extern void DuplexInit([MarshalAs(UnmanagedType.BStr)] string pszCenterIP, int nPort);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(2)]
		public virtual extern void DuplexRelease();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(3)]
		public virtual extern void DuplexStartVoiceCom([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(4)]
		public virtual extern void DuplexStopVoiceCom([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(7)]
		public virtual extern void DuplexWithClerkStart([MarshalAs(UnmanagedType.BStr)] string pszClerkID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(8)]
		public virtual extern void DuplexWithClerkStop([MarshalAs(UnmanagedType.BStr)] string pszClerkID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(9)]
		public virtual extern void DuplexSetUserName([MarshalAs(UnmanagedType.BStr)] string strUserName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(10)]
		public virtual extern void DuplexStartBroadCast([MarshalAs(UnmanagedType.BStr)] string pszPUID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(11)]
		public virtual extern void DuplexStopBroadCast();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(12)]
		public virtual extern void DuplexSetAudioLinkMode(int linkmode);
	}
	/// <summary>
	/// Like DuplexVoiceClass, this class exposes no class interface, but it declares no event
	/// source.
	/// </summary>
	[TypeLibType(2)]
	[Guid("9C5D4CC4-E0BA-488C-A2D4-015F5A9DDE1A")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class ExtendNetViewClass : IExtendNetView, ExtendNetView
	{
		/// <summary>
		/// The callback is handed over as a plain int rather than a delegate, so the caller must
		/// first turn its callback into a numeric value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		public virtual extern void SetAnalyzeCallBack(int pCallback);
	}
	/// <summary>
	/// Hidden from type libraries, this class implements the event interface so the COM object can
	/// call it, and it keeps the delegate that each event is forwarded to.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IDuplexVoiceEvents_SinkHelper : _IDuplexVoiceEvents
	{
		/// <summary>
		/// Starts at 0 and stays 0 until some caller assigns it; under the COM connection-point
		/// convention it identifies this sink's connection.
		/// </summary>
		public int m_dwCookie;
		public _IDuplexVoiceEvents_DuplexVoiceStateEventHandler m_DuplexVoiceStateDelegate;

		/// <summary>
		/// Because of the null check, an event that arrives before a delegate is assigned, or after
		/// the delegate is cleared, is dropped silently.
		/// </summary>
		public void DuplexVoiceState(string a, int b, int c)
		{
			if (m_DuplexVoiceStateDelegate != null)
			{
				m_DuplexVoiceStateDelegate(a, b, c);
				return;
			}
		}

		/// <summary>
		/// The constructor is internal, so only code in this assembly can create sinks, and both
		/// fields start empty until the caller fills them.
		/// </summary>
		internal _IDuplexVoiceEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_DuplexVoiceStateDelegate = null;
		}
	}
}
