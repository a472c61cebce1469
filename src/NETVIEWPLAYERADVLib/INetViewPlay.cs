/*
 * Declares the managed view of a COM dual interface through which .NET code drives an unmanaged
 * video player component. Nothing here is implemented in C#: the runtime interop layer forwards
 * each call to the COM object behind the runtime callable wrapper. Strings cross as BSTRs and
 * integers as 32-bit values. No member sets PreserveSig, so a failing HRESULT from the component
 * surfaces as a COMException rather than as a return code. Early-bound calls reach the component
 * through vtable slots taken from declaration order, while late-bound callers find members by
 * DispId, so both the order and the numbers form the contract.
 */
using System;
using System.Runtime.InteropServices;

namespace NETVIEWPLAYERADVLib
{
    /// <summary>
    /// ComImport makes a cast of a wrapper object to this interface issue QueryInterface for the
    /// Guid below; if the component does not answer that IID, the cast throws InvalidCastException.
    /// With no InterfaceType attribute, the interface is treated as dual, so its methods occupy
    /// vtable slots after those of IUnknown and IDispatch, in the order they are declared here;
    /// inserting, removing or reordering members shifts every later slot.
    /// </summary>
    [ComImport()]
    [Guid("528899B2-5B73-4490-8A0E-CF3F438C3A8B")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface INetViewPlay
    {
        /// <summary>
        /// Every BStr parameter is handed to the component as a BSTR built from the managed string;
        /// a null C# string arrives as a null BSTR, not an empty one. nPort is a signed 32-bit int,
        /// and the marshaler passes any value unchanged, including ones outside the usual port
        /// range.
        /// </summary>
        [DispId(1)]
        void InitVideoPlay([MarshalAs(UnmanagedType.BStr)] string pszCenterIP,
            int nPort);
        
        [DispId(2)]
        void ExitVideoPlay();
        
        [DispId(3)]
        void SetUserID([MarshalAs(UnmanagedType.BStr)] string userID);
        
        /// <summary>
        /// PlayVideo and ControlCamera repeat the center IP and port on each call instead of
        /// relying on what InitVideoPlay received, so each call carries its own address.
        /// </summary>
        [DispId(4)]
        void PlayVideo([MarshalAs(UnmanagedType.BStr)] string pszCameraID, 
            [MarshalAs(UnmanagedType.BStr)] string pszCenterIP,
            int nPort);
        
        [DispId(5)]
        void StopVideo();
        
        /// <summary>
        /// dwPTZCommand and dwStop are plain ints; no enum is declared here, so any integer
        /// compiles and the component alone decides which values mean something.
        /// </summary>
        [DispId(6)]
        void ControlCamera([MarshalAs(UnmanagedType.BStr)] string pszCameraID, 
            [MarshalAs(UnmanagedType.BStr)] string pszCenterIP,
            int nPort, int dwPTZCommand, int dwStop);
        
        [DispId(7)]
        void PlaySound([MarshalAs(UnmanagedType.BStr)] string pszCameraID);
        
        [DispId(8)]
        void StopSound([MarshalAs(UnmanagedType.BStr)] string pszCameraID);
        
        [DispId(9)]
        void DisplayRightButtoonMenu(int displayFlag);
        
        [DispId(10)]
        void SetPriorityOfVideo(int PriorityFlag);
        
        [DispId(11)]
        void GetPicture([MarshalAs(UnmanagedType.BStr)] string pszSavePath);
        
        /// <summary>
        /// SaveFlag is an int rather than a bool, so the caller chooses the exact integer sent; the
        /// marshaler performs no translation.
        /// </summary>
        [DispId(12)]
        void SaveVideoFile(int SaveFlag,
                    [MarshalAs(UnmanagedType.BStr)] string SaveVideoPath);

        /// <summary>
        /// SetVideoFileSavePath takes no arguments, unlike SaveVideoFile, which receives its path
        /// directly.
        /// </summary>
        [DispId(13)]
        void SetVideoFileSavePath();
        
        /// <summary>
        /// DispIds need not be consecutive; each number must stay exactly as the component assigns
        /// it, because late-bound callers match on the number, not the name.
        /// </summary>
        [DispId(15)]
        void ControlEncoderCamera([MarshalAs(UnmanagedType.BStr)] string pszCameraID, 
            [MarshalAs(UnmanagedType.BStr)] string pszCenterIP, int nPort, 
            int dwPTZCommand, int param1, int param2, int param3, int param4);
        
        [DispId(16)]
        void PlayFileVideo([MarshalAs(UnmanagedType.BStr)] string pszStoreIP, int nPort,
                           [MarshalAs(UnmanagedType.BStr)] string pFileName);
    
        [DispId(17)]
        void StopVideoFilePlay();
	
        [DispId(18)]
        void StateBarDisplay(int displayFlag);
        
        [DispId(21)]
        void SetPlaySpeed(int Speed);
        
        [DispId(22)]
        void SetPlayOffset(int Offset);
        
        /// <summary>
        /// FileSize is a signed 32-bit int, so the largest size expressible here is 2,147,483,647.
        /// </summary>
        [DispId(23)]
        void PlayFileVideoFromPU([MarshalAs(UnmanagedType.BStr)] string pszStoreIP, int nPort,
                         [MarshalAs(UnmanagedType.BStr)] string pFileName, [MarshalAs(UnmanagedType.BStr)] string EncoderID,
                         int FileSize);

        [DispId(25)]
        void DownLoadFile([MarshalAs(UnmanagedType.BStr)] string pszStoreIP, int nPort,
                   [MarshalAs(UnmanagedType.BStr)] string pFileName, [MarshalAs(UnmanagedType.BStr)] string EncoderID,
                   int FileSize, [MarshalAs(UnmanagedType.BStr)] string SaveFilePath);

        [DispId(26)]
        void DownLoadStop();
        
        [DispId(27)]
        void PlayScreenVideo([MarshalAs(UnmanagedType.BStr)] string pszCameraID,
                   [MarshalAs(UnmanagedType.BStr)] string pszCenterIP, int nPort, int nScreen);
        
        [DispId(28)]
        void ReleaseScreenWallDevice();
        
        [DispId(29)]
        void DisableGetPic();
        
        [DispId(30)]
        void DisableLocalStore();
        
        /// <summary>
        /// [In] on by-value ints and strings matches the marshaler's default direction, so these
        /// parameters behave the same as the unannotated ones elsewhere.
        /// </summary>
        [DispId(31)]
        void SendLogInfo([In, MarshalAs(UnmanagedType.BStr)]  string pszCenterIP, [In]  int nPort, [In, MarshalAs(UnmanagedType.BStr)] string userID, 
            [In, MarshalAs(UnmanagedType.BStr)] string deviceID, [In]  int accessStyle, [In, MarshalAs(UnmanagedType.BStr)] string accessTime,[In, MarshalAs(UnmanagedType.BStr)] string accessDescription,
            [In]  int detailStyle, [In, MarshalAs(UnmanagedType.BStr)] string remoteHost);
                              
        /// <summary>
        /// In C#, a get_ prefix on a method with parameters does not make it a property; callers
        /// invoke it as an ordinary method. The returned BSTR is converted to a managed string, and
        /// a null BSTR becomes null.
        /// </summary>
        [DispId(32)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SendCommand([In, MarshalAs(UnmanagedType.BStr)] string pszCenterIP, [In]  int nPort, [In]  int CommandType, [In, MarshalAs(UnmanagedType.BStr)] string inMessage);
        
        /// <summary>
        /// With no MarshalAs, an int return marshals as a 32-bit integer, which is the same as the
        /// explicit I4 used on later members.
        /// </summary>
        [DispId(33)]
        int get_GetFile([In, MarshalAs(UnmanagedType.BStr)]  string pszCenterIP, [In]  int nPort, [In]  int msgType, [In, MarshalAs(UnmanagedType.BStr)]  string request);
        
        [DispId(34)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_GetNumFile([In]  int fileNum);
        
        [DispId(35)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SetSaveFileName([In, MarshalAs(UnmanagedType.BStr)]  string fileName);
        
        /// <summary>
        /// IsDownLoad and IsStore are ints, not bools. A C# bool cannot be passed here without an
        /// explicit conversion, so callers must choose the integer themselves.
        /// </summary>
        [DispId(36)]
        void FileDownLoadORPlayBack([MarshalAs(UnmanagedType.BStr)] string ptzCameraID, [MarshalAs(UnmanagedType.BStr)]  string pFileName, int FileSize, int IsDownLoad,
                                        int IsStore, [MarshalAs(UnmanagedType.BStr)] string SaveFilePath);

        [DispId(37)]
        void PauseVideoFilePlay(int PauseFlag);

        /// <summary>
        /// InitSession returns nothing, so its outcome is only visible through an exception.
        /// get_InitSessionEx, declared further down, takes the same eight arguments and also
        /// returns a string.
        /// </summary>
        [DispId(38)]
        void InitSession([MarshalAs(UnmanagedType.BStr)]  string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)]  string userName, [MarshalAs(UnmanagedType.BStr)]  string pswd, int ValidateType, [MarshalAs(UnmanagedType.BStr)]  string UserMacAddr, [MarshalAs(UnmanagedType.BStr)]  string UserUsbKey, int Bound);

        [DispId(39)]
        void SendCommandNoResponse([In, MarshalAs(UnmanagedType.BStr)] string pszCenterIP, [In]  int nPort, [In, MarshalAs(UnmanagedType.BStr)] string SipTo, [In]  int CommandType, [In, MarshalAs(UnmanagedType.BStr)] string inMessage);

        /// <summary>
        /// get_GetNotifyMessage takes the message type as a bare int and returns whatever BSTR the
        /// component produces, possibly null.
        /// </summary>
        [DispId(40)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_GetNotifyMessage(int type);

        [DispId(41)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_SendCommandWithMessageType([In, MarshalAs(UnmanagedType.BStr)] string pszCenterIP, [In]  int nPort, [In, MarshalAs(UnmanagedType.BStr)] string SipTo, [In, MarshalAs(UnmanagedType.BStr)] string MessageType, [In, MarshalAs(UnmanagedType.BStr)] string inMessage);

        [DispId(42)]
        void SendCommandWithMessageTypeNoResponse([In, MarshalAs(UnmanagedType.BStr)] string pszCenterIP, [In]  int nPort, [In, MarshalAs(UnmanagedType.BStr)] string SipTo, [In, MarshalAs(UnmanagedType.BStr)] string MessageType, [In, MarshalAs(UnmanagedType.BStr)] string inMessage);
        
        [DispId(43)]
        void FileDownLoadORPlayBackWithTime([MarshalAs(UnmanagedType.BStr)] string ptzCameraID, [MarshalAs(UnmanagedType.BStr)]  string BeginTime, [MarshalAs(UnmanagedType.BStr)]  string EndTime, int IsDownLoad,
                                        int IsStore, [MarshalAs(UnmanagedType.BStr)] string SaveFilePath);
        
        [DispId(44)]
        void EnableCTRLfromScreen(int ScreenCTRLflag);
        
        [DispId(45)]
        void EnableHitCursor(int HitCursor);
        
        [DispId(46)]
        void MagnifyDisplay(int bMagnify);
        
        [DispId(47)]
        void GISPlayVideo([MarshalAs(UnmanagedType.BStr)] string pszCameraID);
        
        [DispId(48)]
        void GISControlEncoderCamera([MarshalAs(UnmanagedType.BStr)] string pszCameraID, 
                            int dwPTZCommand, int param1, int param2, int param3, int param4);

        [DispId(49)]
        void GISFileDownLoadORPlayBackWithTime([MarshalAs(UnmanagedType.BStr)] string ptzCameraID, [MarshalAs(UnmanagedType.BStr)]  string BeginTime, [MarshalAs(UnmanagedType.BStr)]  string EndTime, int ReserveDL,
                                        int ReserveStore, [MarshalAs(UnmanagedType.BStr)] string ReservePath);
      
        [DispId(50)]
        void SetColor(int lBrightness, int lContrast, int lSaturation, int lHue);

        [DispId(51)]
        void PlaySomeFrame(int nNum);

        [DispId(52)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_GetSavePathWeb(int type);

        [DispId(53)]
        void WebFullscreen();

        /// <summary>
        /// The ForIP variants append bakType and isN1bak to the argument lists of the older methods
        /// rather than replacing them. Both the old and new forms exist side by side with distinct
        /// DispIds.
        /// </summary>
        [DispId(54)]
        void FileDownLoadORPlayBackForIP([MarshalAs(UnmanagedType.BStr)] string ptzCameraID, [MarshalAs(UnmanagedType.BStr)]  string pFileName, int FileSize, int IsDownLoad,
                                        int IsStore, [MarshalAs(UnmanagedType.BStr)] string SaveFilePath, int bakType, int isN1bak);

        [DispId(55)]
        void FileDownLoadORPlayBackWithTimeForIP([MarshalAs(UnmanagedType.BStr)] string ptzCameraID, [MarshalAs(UnmanagedType.BStr)]  string BeginTime, [MarshalAs(UnmanagedType.BStr)]  string EndTime, int IsDownLoad,
                                        int IsStore, [MarshalAs(UnmanagedType.BStr)] string SaveFilePath, int bakType, int isN1bak);

        [DispId(56)]
        void SetSession([MarshalAs(UnmanagedType.BStr)]  string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)]  string sessionId, [MarshalAs(UnmanagedType.BStr)]  string userID);

        [DispId(57)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetMacAddr();

        [DispId(58)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_InitSessionEx([MarshalAs(UnmanagedType.BStr)]  string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)]  string userName, [MarshalAs(UnmanagedType.BStr)]  string pswd, int ValidateType, [MarshalAs(UnmanagedType.BStr)]  string UserMacAddr, [MarshalAs(UnmanagedType.BStr)]  string UserUsbKey, int Bound);
    
        /// <summary>
        /// hWnd is declared as an unsigned 32-bit value, so a handle held as IntPtr has to be
        /// converted by the caller before it can be passed.
        /// </summary>
        [DispId(59)]
        void SetDecoderHWND(UInt32 hWnd);

        [DispId(60)]
        void SetWebMode();

        [DispId(61)]
        void SetScreenSplit([MarshalAs(UnmanagedType.BStr)] string channel,int nScreen);

        /// <summary>
        /// The channel arguments of the Split methods are plain ints that the caller keeps
        /// consistent across SetScreenSplit, play, pause, seek and stop calls; nothing here ties
        /// them together.
        /// </summary>
        [DispId(62)]
        void PlayScreenVideoSplit(int channel, [MarshalAs(UnmanagedType.BStr)] string pszCameraID, [MarshalAs(UnmanagedType.BStr)] string pszTVSIP, int TVSPort);

        [DispId(63)]
        void PlayScreenFileSplit(int channel, [MarshalAs(UnmanagedType.BStr)] string pszCameraID, [MarshalAs(UnmanagedType.BStr)] string pszFileName,[MarshalAs(UnmanagedType.BStr)] string pszSartTime, [MarshalAs(UnmanagedType.BStr)] string pszEndTime,
            [MarshalAs(UnmanagedType.BStr)] string pszTVSIP, int TVSPort, int IsStore);

        [DispId(64)]
        void StopScreenSplit(int channel);

        [DispId(65)]
        void PauseScreenFileSplit(int channel, int nFlag);
                
        [DispId(66)]
        void SeekScreenFileSplit(int channel, int noffSet);    

        [DispId(67)]
        void SetSpeedScreenFileSplit(int channel, int nspeed);    

        [DispId(68)]
        void PlayScreenVideoSplitEncoderID(int nScreen, [MarshalAs(UnmanagedType.BStr)] string pszEncoderID, int port, [MarshalAs(UnmanagedType.BStr)] string pszTVSIP, int TVSPort);

        /// <summary>
        /// MarshalAs(UnmanagedType.I4) on an int return is identical to the default, so removing it
        /// would not change the call.
        /// </summary>
        [DispId(69)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetState([In] int channel);

        [DispId(70)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetBitRate([In] int channel);

        [DispId(71)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetFilePercent([In] int channel);

        [DispId(72)]
        void FileDownLoadORPlayBackFORConfirm([MarshalAs(UnmanagedType.BStr)] string ptzCameraID,  [MarshalAs(UnmanagedType.BStr)]  string pFileName,
            int FileSize,int IsDownLoad,int IsStore,  [MarshalAs(UnmanagedType.BStr)] string SaveFilePath, int flag, [MarshalAs(UnmanagedType.BStr)] string confirmStoreID);

        [DispId(73)]
        void EnablePicInPIc(int isEnable, int nInternal);

        [DispId(75)]
        void ShowPicInPic(int bShow);
        
        [DispId(76)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetDataRate();

        [DispId(77)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetFileDownloadPercent();

        [DispId(78)]
        void EnableRecodeCover(int benable);

        [DispId(79)]
        void SetRecodeCoverParam(int nRecoderSpan, int nSpaceCheckThreshold);
        
        [DispId(80)]
        void SetPlayTimevalOffset(int val);

        [DispId(81)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetDownloadRemainTime();

        [DispId(82)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetPlayerState();

        [DispId(83)]
        void SetCMS([MarshalAs(UnmanagedType.BStr)] string cmsIP,int cmsPort);


        [DispId(84)]
        void DisableDigitalManify(int bTrue);


        /// <summary>
        /// pBuf, pWidth and pHeight are declared as int, so the marshaler passes them as numbers.
        /// No managed array is pinned or marshaled, and nothing is written back to the caller's
        /// variables.
        /// </summary>
        [DispId(85)]
        void SnapPicYUV(int pBuf, int bufSize, int pWidth, int pHeight);


        [DispId(86)]
        void PlaySoundSplit(int channel);

        [DispId(87)]
        void StopSoundSplit(int channel);


        /// <summary>
        /// ref int marshals as a pointer to a 32-bit integer. C# requires the caller's variable to
        /// be definitely assigned before the call, and it holds whatever the component stores there
        /// when the call returns.
        /// </summary>
        [DispId(88)]
        void GetScreenSpeed(int channel, ref int outSpeed);


        [DispId(89)]
        void PlayScreenFileSplitWithSize(int channel, [MarshalAs(UnmanagedType.BStr)] string pszCameraID, [MarshalAs(UnmanagedType.BStr)] string pszFileName, [MarshalAs(UnmanagedType.BStr)] string pszSartTime, [MarshalAs(UnmanagedType.BStr)] string pszEndTime,
             [MarshalAs(UnmanagedType.BStr)] string pszTVSIP, int TVSPort, int IsStore, int FileSize);


        /// <summary>
        /// pCallback is an int rather than a delegate type, so the marshaler creates no callback
        /// thunk and passes the integer as given.
        /// </summary>
        [DispId(90)]
        void SetYUVCallback(int pCallback, int userData);


        [DispId(91)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_LogIn([MarshalAs(UnmanagedType.BStr)] string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)] string userName, [MarshalAs(UnmanagedType.BStr)] string pswd);


        /// <summary>
        /// get_ControlEncoderCameraEx returns an int result, while ControlEncoderCamera and
        /// GISControlEncoderCamera return nothing; all three still report a failed HRESULT as an
        /// exception.
        /// </summary>
        [DispId(92)]
        int get_ControlEncoderCameraEx([MarshalAs(UnmanagedType.BStr)] string pszCameraID, int dwPTZCommand, int param1, int param2, int param3, int param4);

        [DispId(93)]
        void LogInEx([MarshalAs(UnmanagedType.BStr)] string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)] string userName, [MarshalAs(UnmanagedType.BStr)] string pswd);

        [DispId(94)]
        void SetViewBack(int isViewBack);


        [DispId(95)]
        void RemoveMenuByWeb(int nMenuType);


        /// <summary>
        /// InitSessionForWeb extends the InitSession argument list with a trailing sessionId,
        /// keeping the same order for the shared parameters.
        /// </summary>
        [DispId(96)]
        void InitSessionForWeb([MarshalAs(UnmanagedType.BStr)] string cmsIP, int cmsPort, [MarshalAs(UnmanagedType.BStr)] string userName, [MarshalAs(UnmanagedType.BStr)] string pswd, int ValidateType,
              [MarshalAs(UnmanagedType.BStr)] string UserMacAddr,[MarshalAs(UnmanagedType.BStr)] string UserUsbKey,int Bound, [MarshalAs(UnmanagedType.BStr)] string sessionId);
        

        [DispId(97)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string QueryOffice([MarshalAs(UnmanagedType.BStr)] string RootInfo);

        /// <summary>
        /// devType is a bare int, and the result is a BSTR that the component fills; no parsing of
        /// the returned string happens in this interface.
        /// </summary>
        [DispId(98)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string QueryDevice( int devType, [MarshalAs(UnmanagedType.BStr)] string RootInfo);

        [DispId(99)]
        int GetDeviceState([MarshalAs(UnmanagedType.BStr)] string devID, [MarshalAs(UnmanagedType.BStr)] string RootInfo);

        [DispId(100)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDeviceTree([MarshalAs(UnmanagedType.BStr)] string RootInfo);


    
        [DispId(101)]
        void RALVERA8K_ClsFogOutofImg(int state);

        [DispId(102)]
        void RALVERA8K_SetScrollValue(int value);

        /// <summary>
        /// These int-returning getters marshal their result as a 32-bit value taken from the COM
        /// retval. A failure arrives as an exception, not as a sentinel value.
        /// </summary>
        [DispId(103)]
        int RALVERA8K_GetScrollValue();

        [DispId(104)]
        int RALVERA8K_GetVideoWidth();

        [DispId(105)]
        int RALVERA8K_GetVideoHeight();

        /// <summary>
        /// dRation is a double, marshaled as an 8-byte IEEE floating-point value.
        /// </summary>
        [DispId(106)]
        void RALVERA8K_SetSrcImageRation(double dRation);

        [DispId(107)]
        void RALVERA8K_SetZoomFlag(int state);

        /// <summary>
        /// All four zoom rectangle arguments are ints passed in the order dstx, dsty, dstw, dsth.
        /// Swapped arguments at a call site still compile, so the order has to be checked by hand.
        /// </summary>
        [DispId(108)]
        void RALVERA8K_SetZoomRect(int dstx,int dsty,int dstw,int dsth);

        [DispId(109)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPlateDoMain();
    
        /// <summary>
        /// SetParameter and GetParameter key a BSTR value by an int paramType. No enum is declared
        /// here, so the set of valid types is defined by the component, and an unknown type reaches
        /// it unchanged.
        /// </summary>
        [DispId(110)]
        void SetParameter(int paramType, [MarshalAs(UnmanagedType.BStr)] string paramValue);

        [DispId(111)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetParameter(int paramType);
     
    }
}
