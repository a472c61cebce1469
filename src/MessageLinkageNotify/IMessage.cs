/*
 * Declares the contract shared by the SMS senders and the two structures passed to native code.
 * SYSTEMTIME is laid out as in Win32. ModemMessage has a sequential ANSI layout with fixed-size
 * inline strings, so it matches a native struct field by field.
 */
using System.Runtime.InteropServices;

namespace MessageLinkageNotify
{
    /// <summary>
    /// 短信发送方式：网关或Modem。先Initialize，再SendMessage，最后UnInitialize。
    /// </summary>
    public interface IMessage
    {
        void Initialize();

        void SendMessage();

        void UnInitialize();

        bool IsInitialized { get; }
    }

    /// <summary>
    /// 系统时间，与Win32的SYSTEMTIME相同。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;

        public SYSTEMTIME(System.DateTime time)
        {
            // Each field is a narrowing cast to ushort; every DateTime component fits, the largest
            // being year 9999.
            wYear = (ushort)time.Year;
            wMonth = (ushort)time.Month;
            // A direct cast works because .NET numbers Sunday as 0, as Win32 does.
            wDayOfWeek = (ushort)time.DayOfWeek;
            wDay = (ushort)time.Day;
            wHour = (ushort)time.Hour;
            wMinute = (ushort)time.Minute;
            wSecond = (ushort)time.Second;
            wMilliseconds = (ushort)time.Millisecond;
        }
    }

    /// <summary>
    /// Modem短信的告警内容：是否清除、告警时间、清除时间、设备名称和接收短信的手机号(devicebp)。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ModemMessage
    {
        public int isclear;
        public SYSTEMTIME timealarm;
        public SYSTEMTIME timeClear;
        /// <summary>
        /// Longer strings are truncated on marshalling to leave room for the terminating null, so
        /// at most SizeConst minus one characters arrive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string devicename;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string devicebp;
    }
}
