/*
 * Declares a COM interface whose only method, dispatch ID 1, passes a single int callback value to
 * the underlying COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NETVIEWPLAYERADVLib
{
	[ComImport]
	[TypeLibType(4160)]
	[Guid("3AE6B55D-038F-42D9-B93B-96DE6320678D")]
	public interface IExtendNetView
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1)]
		void SetAnalyzeCallBack(int pCallback);
	}
}
