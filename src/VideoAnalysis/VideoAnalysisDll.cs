/*
 * Declares P/Invoke entry points into a native video-analysis library, each returning an int
 * status or handle, and an attribute that marks properties. Nothing here enforces a call order;
 * callers pass the handle from ZXVN_CreateObject to the per-handle functions.
 */
using System;
using System.Runtime.InteropServices;


namespace VideoAnalysis
{
	public class VideoAnalysisDll
    {
        /// <summary>
        /// The name has no directory, so the platform's standard library search resolves it on the
        /// first call.
        /// </summary>
        const string dllPath = "ZxvnVASDK.dll";

        /// <summary>
        /// Marshalled as a function pointer, so the delegate instance must stay referenced while
        /// native code can still invoke it, or the garbage collector may reclaim it.
        /// </summary>
        public delegate void AnalysisCallBack(int handle, int mode, IntPtr pResult);
        [DllImport(dllPath)] public static extern int ZXVN_StartSvrModule();
        [DllImport(dllPath)] public static extern int ZXVN_CreateObject(int mode);
        /// <summary>
        /// pStructure must already point at unmanaged memory holding the parameter layout the
        /// native side expects.
        /// </summary>
        [DllImport(dllPath)] public static extern int ZXVN_SetParams(int handle, IntPtr pStructure);
        [DllImport(dllPath)] public static extern int ZXVN_Initialize(int handle);
        [DllImport(dllPath)] public static extern int ZXVN_SetCallBack(int handle, int mode, [MarshalAs(UnmanagedType.FunctionPtr)]AnalysisCallBack callback);
        /// <summary>
        /// pImage is a 32-bit int, so the image buffer's address must fit in 32 bits.
        /// </summary>
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_Analize(int handle, int mode, int isDraw, int pImage, int size, int width, int height);
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_PauseModule(int handle);
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_ResumeModule(int handle);
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_Uninitialize(int handle);
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_CloseSvrModule();
        [DllImport(dllPath, CharSet = CharSet.Ansi)] public static extern int ZXVN_Draw(int pImage, int size, int width, int height, int type, PointStruct pt1, PointStruct pt2);
    }


    /// <summary>
    /// 本地分析功能将覆盖屏幕显示内容标志，该标志需要本地保存（置本地保存标志）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class LocalSavedAttribute : Attribute
    {
    }

}
