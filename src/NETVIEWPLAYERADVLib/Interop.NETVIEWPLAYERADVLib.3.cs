/*
 * Declares the managed proxy for a COM class. Constructing NetViewPlayClass makes the runtime
 * create the COM object registered under the class Guid, and each extern member forwards directly
 * to that object, so no logic runs on the managed side. Strings cross as BSTRs, integers and the
 * single double cross by value, and string results come back as BSTRs that the marshaler turns
 * into managed strings. Each instance wraps its own native object, and all state shared between
 * calls lives in that object, so nothing here checks call order. Events from the object are
 * exposed through _INetViewPlayEvents, which is named as the source interface.
 */
namespace NETVIEWPLAYERADVLib {

    /// <summary>
    /// ComImport together with the Guid binds this class to a registered COM class, so new
    /// NetViewPlayClass() creates that object, and an unregistered class surfaces as a COMException
    /// at construction. ClassInterfaceType.None means no class interface is generated, so
    /// late-bound clients reach members through the implemented interfaces and the DispIds below.
    /// None of the members uses PreserveSig, so a failing HRESULT from any call is thrown as an
    /// exception rather than returned. The native object is released when the wrapper is collected,
    /// or earlier through Marshal.ReleaseComObject.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("369576C1-8D06-4734-BC4D-153998E087F3")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(_INetViewPlayEvents))]
    public class NetViewPlayClass : INetViewPlay, NetViewPlay, _INetViewPlayEvents_Event {

        /// <summary>
        /// A null pszCenterIP marshals as a null BSTR rather than an empty one. nPort crosses
        /// unchanged as a signed 32-bit value, so no port-range check happens before the object
        /// receives it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitVideoPlay([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, int nPort);
        
        /// <summary>
        /// Takes no arguments and returns nothing. The runtime wrapper and its native object stay
        /// alive after this call, because releasing them is handled through the wrapper, not
        /// through this method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ExitVideoPlay();
        
        /// <summary>
        /// userID is copied into a new BSTR for the duration of the call, and the marshaler frees
        /// that BSTR afterwards. The native side therefore cannot keep a pointer into the managed
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetUserID([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userID);
        
        /// <summary>
        /// Arguments bind by position: pszCameraID, then pszCenterIP, both as BSTRs, then nPort.
        /// Because both strings are typed string, swapping them still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayVideo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, int nPort);
        
        /// <summary>
        /// Uses DispId 5. A late-bound caller must use the declared number, because the DispIds in
        /// this class skip values and do not follow member position.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopVideo();
        
        /// <summary>
        /// dwPTZCommand and dwStop are plain ints with no enum or declared range. Any 32-bit value
        /// reaches the object, and what the value means is decided entirely on the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ControlCamera([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, int nPort, int dwPTZCommand, int dwStop);
        
        /// <summary>
        /// Takes only pszCameraID as a BSTR, with no address or port argument, unlike PlayVideo and
        /// ControlCamera.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlaySound([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID);
        
        /// <summary>
        /// Has the same single-BSTR shape as PlaySound. Late-bound callers tell the two apart only
        /// by DispId, 7 versus 8.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopSound([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID);
        
        /// <summary>
        /// The name must be written exactly as declared, because early-bound calls resolve by it.
        /// displayFlag is an int rather than a bool, so the value passes with no VARIANT_BOOL
        /// conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisplayRightButtoonMenu(int displayFlag);
        
        /// <summary>
        /// PriorityFlag crosses as a raw by-value int, and nothing on this side limits it to a set
        /// of values.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPriorityOfVideo(int PriorityFlag);
        
        /// <summary>
        /// pszSavePath is passed as a BSTR. The method returns nothing, so a caller learns of a
        /// failure only through an exception raised from a failing HRESULT, not through a return
        /// code.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetPicture([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszSavePath);
        
        /// <summary>
        /// SaveFlag comes before SaveVideoPath here, whereas most members put their strings first.
        /// The call binds by position, so the order matters.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveVideoFile(int SaveFlag, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveVideoPath);
        
        /// <summary>
        /// Takes no parameters and returns nothing, so no path value travels through this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetVideoFileSavePath();
        
        /// <summary>
        /// Takes eight arguments: two BSTRs, nPort, dwPTZCommand, then param1 to param4 as generic
        /// ints. Passing the four generic ints in the wrong order compiles and is not detected on
        /// this side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ControlEncoderCamera([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, int nPort, int dwPTZCommand, int param1, int param2, int param3, int param4);
        
        /// <summary>
        /// The order is pszStoreIP, nPort, pFileName, so the port sits between the two strings. In
        /// PlayVideo, by contrast, both strings come first.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayFileVideo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszStoreIP, int nPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName);
        
        /// <summary>
        /// Parameterless, using DispId 17.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopVideoFilePlay();
        
        /// <summary>
        /// Has the same raw-int shape as DisplayRightButtoonMenu. The two are distinguished only by
        /// DispId, 18 versus 9.
        /// </summary>
        [System.Runtime.InteropServices.DispId(18)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StateBarDisplay(int displayFlag);
        
        /// <summary>
        /// Speed is a signed 32-bit int, so negative values reach the object unchanged, and no
        /// scaling or clamping happens here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(21)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPlaySpeed(int Speed);
        
        /// <summary>
        /// Offset also passes as a signed int with no declared unit, so the object's own
        /// interpretation applies.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPlayOffset(int Offset);
        
        /// <summary>
        /// Extends the PlayFileVideo argument list with EncoderID and FileSize. FileSize is a
        /// signed 32-bit int, so the largest size it can carry is 2147483647.
        /// </summary>
        [System.Runtime.InteropServices.DispId(23)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayFileVideoFromPU([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszStoreIP, int nPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EncoderID, int FileSize);
        
        /// <summary>
        /// Its first five arguments match PlayFileVideoFromPU in the same order, and SaveFilePath
        /// follows as a sixth BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(25)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DownLoadFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszStoreIP, int nPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EncoderID, int FileSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath);
        
        /// <summary>
        /// Parameterless, using DispId 26.
        /// </summary>
        [System.Runtime.InteropServices.DispId(26)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DownLoadStop();
        
        /// <summary>
        /// Adds nScreen after the PlayVideo arguments. nScreen is an int index, and no bound on it
        /// is checked on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(27)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayScreenVideo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, int nPort, int nScreen);
        
        /// <summary>
        /// Parameterless. Whatever it releases lives inside the native object, not in the managed
        /// wrapper, which stays usable afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DispId(28)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseScreenWallDevice();
        
        /// <summary>
        /// Takes no argument and returns nothing, so the call carries no value at all.
        /// </summary>
        [System.Runtime.InteropServices.DispId(29)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisableGetPic();
        
        /// <summary>
        /// Has the same empty shape as DisableGetPic. Only DispId 30 versus 29 separates the two
        /// for late-bound callers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(30)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisableLocalStore();
        
        /// <summary>
        /// Takes nine arguments, each marked [In]. For BSTRs and by-value ints that is already the
        /// default direction, so the attribute changes nothing about copying. accessTime is a
        /// string, so the caller is responsible for producing whatever time format is expected.
        /// </summary>
        [System.Runtime.InteropServices.DispId(31)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SendLogInfo([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userID, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceID, [System.Runtime.InteropServices.In] int accessStyle, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string accessTime, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string accessDescription, [System.Runtime.InteropServices.In] int detailStyle, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string remoteHost);
        
        /// <summary>
        /// SpecialName and the get_ prefix mark this as the getter of a parameterized COM property,
        /// which C# calls as an ordinary method. The returned BSTR is converted to a managed string
        /// and then freed by the marshaler, and a null BSTR becomes null.
        /// </summary>
        [System.Runtime.InteropServices.DispId(32)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_SendCommand([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In] int CommandType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string inMessage);
        
        /// <summary>
        /// Another parameterized-property getter, but it returns an int instead of a string.
        /// msgType and request travel together with the target address and port.
        /// </summary>
        [System.Runtime.InteropServices.DispId(33)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_GetFile([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In] int msgType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string request);
        
        /// <summary>
        /// Takes a single fileNum and returns a string. No range is enforced on fileNum here, so an
        /// out-of-range number is left for the object to handle.
        /// </summary>
        [System.Runtime.InteropServices.DispId(34)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_GetNumFile([System.Runtime.InteropServices.In] int fileNum);
        
        /// <summary>
        /// Declared as a property getter: it takes fileName as a BSTR and returns a string, so
        /// callers read its result rather than assign to it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(35)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_SetSaveFileName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName);
        
        /// <summary>
        /// IsDownLoad and IsStore are ints, not bools, so the caller must pass exactly the integer
        /// the object expects. SaveFilePath comes last as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(36)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FileDownLoadORPlayBack([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName, int FileSize, int IsDownLoad, int IsStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath);
        
        /// <summary>
        /// PauseFlag is a single int, passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(37)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PauseVideoFilePlay(int PauseFlag);
        
        /// <summary>
        /// Takes eight arguments in a fixed order: cmsIP, cmsPort, userName, pswd, ValidateType,
        /// UserMacAddr, UserUsbKey, Bound. The strings and ints interleave, so a mistaken position
        /// between two strings or between two ints still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispId(38)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitSession([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pswd, int ValidateType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserMacAddr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserUsbKey, int Bound);
        
        /// <summary>
        /// Resembles get_SendCommand, but SipTo is inserted after nPort and nothing is returned.
        /// The call therefore yields nothing beyond an exception when the HRESULT fails.
        /// </summary>
        [System.Runtime.InteropServices.DispId(39)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SendCommandNoResponse([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SipTo, [System.Runtime.InteropServices.In] int CommandType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string inMessage);
        
        /// <summary>
        /// A getter keyed by an int type that returns a string. The type parameter is not marked
        /// [In], which makes no difference for a by-value int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(40)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_GetNotifyMessage(int type);
        
        /// <summary>
        /// Takes five [In] arguments. MessageType is a string here, whereas get_SendCommand takes
        /// its CommandType as an int. The reply comes back as a managed string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(41)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_SendCommandWithMessageType([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SipTo, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string MessageType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string inMessage);
        
        /// <summary>
        /// Has the same argument list as get_SendCommandWithMessageType but is declared void, so no
        /// reply string is available to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispId(42)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SendCommandWithMessageTypeNoResponse([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCenterIP, [System.Runtime.InteropServices.In] int nPort, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SipTo, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string MessageType, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string inMessage);
        
        /// <summary>
        /// Replaces the pFileName and FileSize of FileDownLoadORPlayBack with BeginTime and EndTime
        /// strings. The signature does not fix any time format.
        /// </summary>
        [System.Runtime.InteropServices.DispId(43)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FileDownLoadORPlayBackWithTime([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string BeginTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EndTime, int IsDownLoad, int IsStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath);
        
        /// <summary>
        /// ScreenCTRLflag is a plain int passed by value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(44)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnableCTRLfromScreen(int ScreenCTRLflag);
        
        /// <summary>
        /// HitCursor is a plain int passed by value, with no conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispId(45)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnableHitCursor(int HitCursor);
        
        /// <summary>
        /// bMagnify is declared as an int, not a bool, so no VARIANT_BOOL conversion happens and a
        /// C# bool must be turned into an int first.
        /// </summary>
        [System.Runtime.InteropServices.DispId(46)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MagnifyDisplay(int bMagnify);
        
        /// <summary>
        /// Takes only pszCameraID, without the address and port that PlayVideo takes.
        /// </summary>
        [System.Runtime.InteropServices.DispId(47)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GISPlayVideo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID);
        
        /// <summary>
        /// Uses the same dwPTZCommand and param1 to param4 ints as ControlEncoderCamera, but
        /// without pszCenterIP and nPort.
        /// </summary>
        [System.Runtime.InteropServices.DispId(48)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GISControlEncoderCamera([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, int dwPTZCommand, int param1, int param2, int param3, int param4);
        
        /// <summary>
        /// Has the same shape as FileDownLoadORPlayBackWithTime. The last three arguments still
        /// have to be supplied, because no default values are declared for them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(49)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GISFileDownLoadORPlayBackWithTime([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string BeginTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EndTime, int ReserveDL, int ReserveStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ReservePath);
        
        /// <summary>
        /// Takes four ints in the order lBrightness, lContrast, lSaturation, lHue. All four are
        /// required on every call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(50)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetColor(int lBrightness, int lContrast, int lSaturation, int lHue);
        
        /// <summary>
        /// nNum is a signed int, passed as is.
        /// </summary>
        [System.Runtime.InteropServices.DispId(51)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlaySomeFrame(int nNum);
        
        /// <summary>
        /// A getter keyed by an int type that returns a string. Like the other getters, a null BSTR
        /// result arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispId(52)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_GetSavePathWeb(int type);
        
        /// <summary>
        /// Parameterless, using DispId 53.
        /// </summary>
        [System.Runtime.InteropServices.DispId(53)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void WebFullscreen();
        
        /// <summary>
        /// Takes the six arguments of FileDownLoadORPlayBack, followed by the ints bakType and
        /// isN1bak.
        /// </summary>
        [System.Runtime.InteropServices.DispId(54)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FileDownLoadORPlayBackForIP([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName, int FileSize, int IsDownLoad, int IsStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath, int bakType, int isN1bak);
        
        /// <summary>
        /// The time-range counterpart of FileDownLoadORPlayBackForIP, ending with the same two
        /// ints.
        /// </summary>
        [System.Runtime.InteropServices.DispId(55)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FileDownLoadORPlayBackWithTimeForIP([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string BeginTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EndTime, int IsDownLoad, int IsStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath, int bakType, int isN1bak);
        
        /// <summary>
        /// Takes an existing sessionId string along with cmsIP, cmsPort and userID. Unlike
        /// InitSession, it passes no userName or pswd.
        /// </summary>
        [System.Runtime.InteropServices.DispId(56)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSession([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sessionId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userID);
        
        /// <summary>
        /// Returns a string but carries no SpecialName, so it is an ordinary method rather than a
        /// property getter. The result arrives as a managed copy of the BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(57)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetMacAddr();
        
        /// <summary>
        /// Takes the same eight arguments as InitSession but is declared as a getter returning a
        /// string, so the caller receives a value where InitSession returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(58)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_InitSessionEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pswd, int ValidateType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserMacAddr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserUsbKey, int Bound);
        
        /// <summary>
        /// hWnd is declared as uint, so a managed handle held as an IntPtr must be explicitly
        /// converted to a 32-bit value before the call. No conversion is done here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(59)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDecoderHWND(uint hWnd);
        
        /// <summary>
        /// Parameterless, using DispId 60.
        /// </summary>
        [System.Runtime.InteropServices.DispId(60)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetWebMode();
        
        /// <summary>
        /// channel is a string here, while every other member ending in Split takes channel as an
        /// int. Passing an int to this method will not compile.
        /// </summary>
        [System.Runtime.InteropServices.DispId(61)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetScreenSplit([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string channel, int nScreen);
        
        /// <summary>
        /// channel comes first as an int, followed by pszCameraID, pszTVSIP and TVSPort.
        /// </summary>
        [System.Runtime.InteropServices.DispId(62)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayScreenVideoSplit(int channel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszTVSIP, int TVSPort);
        
        /// <summary>
        /// Takes eight arguments, ending with TVSPort and IsStore. pszSartTime is the declared
        /// parameter name and must be written that way when using named arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispId(63)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayScreenFileSplit(int channel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszFileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszSartTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszEndTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszTVSIP, int TVSPort, int IsStore);
        
        /// <summary>
        /// Takes only the channel int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopScreenSplit(int channel);
        
        /// <summary>
        /// Takes channel, then nFlag, both as by-value ints.
        /// </summary>
        [System.Runtime.InteropServices.DispId(65)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PauseScreenFileSplit(int channel, int nFlag);
        
        /// <summary>
        /// noffSet is a signed int with no declared unit.
        /// </summary>
        [System.Runtime.InteropServices.DispId(66)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SeekScreenFileSplit(int channel, int noffSet);
        
        /// <summary>
        /// nspeed is a signed int that applies to the given channel.
        /// </summary>
        [System.Runtime.InteropServices.DispId(67)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetSpeedScreenFileSplit(int channel, int nspeed);
        
        /// <summary>
        /// Takes nScreen, pszEncoderID, port, pszTVSIP and TVSPort. Both port and TVSPort are ints,
        /// so swapping them compiles without error.
        /// </summary>
        [System.Runtime.InteropServices.DispId(68)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayScreenVideoSplitEncoderID(int nScreen, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszEncoderID, int port, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszTVSIP, int TVSPort);
        
        /// <summary>
        /// The returned int is this method's own value, not an HRESULT, because failing HRESULTs
        /// surface as exceptions instead.
        /// </summary>
        [System.Runtime.InteropServices.DispId(69)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetState([System.Runtime.InteropServices.In] int channel);
        
        /// <summary>
        /// Returns an int for the given channel, with the same HRESULT handling as GetState.
        /// </summary>
        [System.Runtime.InteropServices.DispId(70)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetBitRate([System.Runtime.InteropServices.In] int channel);
        
        /// <summary>
        /// Returns an int, and nothing on this side bounds it to 0–100.
        /// </summary>
        [System.Runtime.InteropServices.DispId(71)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetFilePercent([System.Runtime.InteropServices.In] int channel);
        
        /// <summary>
        /// Takes the six arguments of FileDownLoadORPlayBack, followed by the int flag and the
        /// confirmStoreID string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(72)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FileDownLoadORPlayBackFORConfirm([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ptzCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pFileName, int FileSize, int IsDownLoad, int IsStore, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string SaveFilePath, int flag, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string confirmStoreID);
        
        /// <summary>
        /// isEnable and nInternal are by-value ints. The method name has to be written exactly as
        /// declared.
        /// </summary>
        [System.Runtime.InteropServices.DispId(73)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnablePicInPIc(int isEnable, int nInternal);
        
        /// <summary>
        /// bShow is an int, not a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(75)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowPicInPic(int bShow);
        
        /// <summary>
        /// Takes no channel argument, unlike GetBitRate, and returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(76)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetDataRate();
        
        /// <summary>
        /// Takes no channel argument, unlike GetFilePercent, and returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(77)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetFileDownloadPercent();
        
        /// <summary>
        /// benable is a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(78)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void EnableRecodeCover(int benable);
        
        /// <summary>
        /// nRecoderSpan and nSpaceCheckThreshold are ints with no declared units, passed in that
        /// order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(79)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetRecodeCoverParam(int nRecoderSpan, int nSpaceCheckThreshold);
        
        /// <summary>
        /// val is a signed int, passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(80)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPlayTimevalOffset(int val);
        
        /// <summary>
        /// Returns an int with no unit stated in the signature.
        /// </summary>
        [System.Runtime.InteropServices.DispId(81)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetDownloadRemainTime();
        
        /// <summary>
        /// Returns an int, with no argument to select a channel.
        /// </summary>
        [System.Runtime.InteropServices.DispId(82)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetPlayerState();
        
        /// <summary>
        /// Takes only cmsIP and cmsPort, the same pair that leads InitSession, SetSession and
        /// get_LogIn.
        /// </summary>
        [System.Runtime.InteropServices.DispId(83)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetCMS([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort);
        
        /// <summary>
        /// bTrue is an int, so a C# bool needs converting before the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(84)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DisableDigitalManify(int bTrue);
        
        /// <summary>
        /// pBuf, bufSize, pWidth and pHeight are all by-value ints. The marshaler passes the
        /// numbers unchanged, neither pins memory nor writes anything back into managed variables.
        /// </summary>
        [System.Runtime.InteropServices.DispId(85)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SnapPicYUV(int pBuf, int bufSize, int pWidth, int pHeight);
        
        /// <summary>
        /// Takes only the channel int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(86)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlaySoundSplit(int channel);
        
        /// <summary>
        /// Has the same shape as PlaySoundSplit and is told apart only by DispId 87.
        /// </summary>
        [System.Runtime.InteropServices.DispId(87)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StopSoundSplit(int channel);
        
        /// <summary>
        /// outSpeed is passed by ref, so the marshaler gives the object a pointer to an int and
        /// copies back whatever it writes. C# requires the variable to be assigned before the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(88)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetScreenSpeed(int channel, ref int outSpeed);
        
        /// <summary>
        /// Takes the eight arguments of PlayScreenFileSplit, followed by FileSize as a ninth int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(89)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PlayScreenFileSplitWithSize(int channel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszFileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszSartTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszEndTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszTVSIP, int TVSPort, int IsStore, int FileSize);
        
        /// <summary>
        /// pCallback and userData are plain ints, and no delegate marshaling happens here. Whatever
        /// numbers the caller supplies reach the object unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(90)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetYUVCallback(int pCallback, int userData);
        
        /// <summary>
        /// Its four arguments match the first four of InitSession, and it returns a string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(91)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern string get_LogIn([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pswd);
        
        /// <summary>
        /// Takes the argument list of GISControlEncoderCamera but is declared as a getter returning
        /// an int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(92)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        public virtual extern int get_ControlEncoderCameraEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pszCameraID, int dwPTZCommand, int param1, int param2, int param3, int param4);
        
        /// <summary>
        /// Takes the same four arguments as get_LogIn but returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(93)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LogInEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pswd);
        
        /// <summary>
        /// isViewBack is a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(94)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetViewBack(int isViewBack);
        
        /// <summary>
        /// nMenuType is a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(95)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveMenuByWeb(int nMenuType);
        
        /// <summary>
        /// Takes the eight arguments of InitSession, followed by sessionId as a ninth BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(96)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void InitSessionForWeb([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string cmsIP, int cmsPort, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string pswd, int ValidateType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserMacAddr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UserUsbKey, int Bound, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sessionId);
        
        /// <summary>
        /// Takes a RootInfo string and returns a string. It is an ordinary method, not a property
        /// getter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(97)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string QueryOffice([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string RootInfo);
        
        /// <summary>
        /// devType comes first as an int, followed by RootInfo, and the method returns a string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(98)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string QueryDevice(int devType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string RootInfo);
        
        /// <summary>
        /// Takes two strings and returns an int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(99)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetDeviceState([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string devID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string RootInfo);
        
        /// <summary>
        /// Takes RootInfo and returns a string, which is null if the object hands back a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(100)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetDeviceTree([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string RootInfo);
        
        /// <summary>
        /// state is a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(101)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RALVERA8K_ClsFogOutofImg(int state);
        
        /// <summary>
        /// value is a signed int, and GetScrollValue below returns the same type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(102)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RALVERA8K_SetScrollValue(int value);
        
        /// <summary>
        /// Returns an int and takes no arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispId(103)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int RALVERA8K_GetScrollValue();
        
        /// <summary>
        /// Returns an int and takes no arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispId(104)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int RALVERA8K_GetVideoWidth();
        
        /// <summary>
        /// Returns an int, with the same shape as RALVERA8K_GetVideoWidth.
        /// </summary>
        [System.Runtime.InteropServices.DispId(105)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int RALVERA8K_GetVideoHeight();
        
        /// <summary>
        /// dRation is a double, the only floating-point parameter in this class. It crosses
        /// unchanged as an 8-byte value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(106)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RALVERA8K_SetSrcImageRation(double dRation);
        
        /// <summary>
        /// state is a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(107)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RALVERA8K_SetZoomFlag(int state);
        
        /// <summary>
        /// The declared order is dstx, dsty, dstw, dsth. All four are ints, so swapping any two
        /// still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispId(108)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RALVERA8K_SetZoomRect(int dstx, int dsty, int dstw, int dsth);
        
        /// <summary>
        /// Takes no arguments and returns a string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(109)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetPlateDoMain();
        
        /// <summary>
        /// paramType is an int and paramValue a BSTR. GetParameter below takes the same int
        /// paramType.
        /// </summary>
        [System.Runtime.InteropServices.DispId(110)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetParameter(int paramType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string paramValue);
        
        /// <summary>
        /// Takes an int paramType and returns a string. Nothing on this side guarantees it returns
        /// what SetParameter last passed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(111)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetParameter(int paramType);
    }
}
