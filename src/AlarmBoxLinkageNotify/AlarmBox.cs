/*
 * Declares the managed side of the native alarm box library: four entry points imported from
 * alarmbox.dll and the structures passed to DealAlarmEvent. Callers start the module with
 * InitModule, send events through DealAlarmEvent, and release it with ExitModule;
 * AlarmBoxLinkageNotify does the last of these on logout. Every structure uses sequential layout
 * with Pack = 1, so fields sit back to back with no padding. The declaration order and field
 * widths here must therefore match the native definition exactly, or every later field is read at
 * the wrong offset.
 */
using System;
using System.Runtime.InteropServices;

namespace AlarmBoxLinkageNotify
{
    public class AlarmBox
    {
        /// <summary>
        /// Shared by every DllImport below. The library is only located when the first imported
        /// function is called, so a missing file shows up as an exception at that call and not at
        /// startup.
        /// </summary>
        public const string DLLImported = "alarmbox.dll";

        /// <summary>
        /// The native success flag comes back as a bool, which by default is marshaled as a 4-byte
        /// Win32 BOOL.
        /// </summary>
        [DllImport(DLLImported, CharSet = CharSet.Ansi, 
            CallingConvention = CallingConvention.Winapi,
            EntryPoint="InitModule")]
        public static extern bool InitModule();

        [DllImport(DLLImported, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Winapi,
            EntryPoint="ExitModule")]
        public static extern bool ExitModule();

        [DllImport(DLLImported, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Winapi,
            EntryPoint = "ConfigModule")]
        public static extern void ConfigModule();

        /// <summary>
        /// Both structures are passed by value and marked [In], so the native side receives a
        /// marshaled copy. Nothing it writes reaches the static fields in AlarmBoxLinkageNotify.
        /// CallingConvention.Winapi means stdcall on Windows.
        /// </summary>
        [DllImport(DLLImported, CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Winapi,
            EntryPoint = "DealAlarmEvent")]
        public static extern bool DealAlarmEvent(DealEvent dealEvent,
            [In, MarshalAs(UnmanagedType.Struct)]ALARMDETAIL detail,
            [In, MarshalAs(UnmanagedType.Struct)]SYSALARMCOUNT count);

        // 系统告警统计信息类型
        // 注意：由于jni函数中有对该类型的初始化, 所以必须保证它是public的
        // 否则将不会执行初始化
        [StructLayout(LayoutKind.Sequential, Pack = 1)] 
        public struct SYSALARMCOUNT
        {
            /// <summary>
            /// SizeConst 3 lays three 12-byte COUNTINFO entries inline (36 bytes), so the managed
            /// array is expected to have exactly three entries. AlarmBoxLinkageNotify supplies one
            /// of that length. Together with bp's 13 bytes, the whole struct is 49 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public COUNTINFO[] level;	// 各种级别告警数
            /// <summary>
            /// The struct declares no CharSet, so it uses the default Ansi and each char is
            /// marshaled as one byte: 13 chars become 13 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] bp;	// 机架
        };

        // 明细告警类型
        [StructLayout(LayoutKind.Sequential, Pack = 1)] 
        public struct ALARMDETAIL
        {
            public uint msgno;	// 告警序列号
            public uint sn;	// 告警流水号
            
            // 局站
            public ushort officeid;		// 局站号
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
            public char[] officename;	// 局站名

            // 设备
            public uint deviceid;		// 设备号
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
            public char[] devicename;	// 设备名
            public byte devicetype;		// 设备类型
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
            public char[] devicetypename;	// 设备类型名
            public byte same_devicetype_id;  // 相同类型告警的设备type_id
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
            public char[] devicebp;	// 设备机架
            
            // 子设备
            public bool isinsubdevice; // 是否描述子设备
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public char[] subdevicename;    // 子设备名
            public byte subdevicetype;	// 子设备类型
            public byte same_subdevicetype_id;  // 相同类型告警的设备type_id

            // 信号值
            [MarshalAs(UnmanagedType.Struct)]
            public MID signal;
            public uint signalid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
            public char[] signalname;
            public byte masktype;    // 屏蔽类型
            public byte alarmstyle;    // 告警类别(未用)
            
            // 告警级别
            public byte alarmlevel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] leveltext;	// 告警级别文本描述

            // 告警发生时间
            [MarshalAs(UnmanagedType.Struct)]
            public SystemTime timealarm;
            public byte signalalarm;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] explainalarm;	// 告警描述	
            [MarshalAs(UnmanagedType.Struct)]
            public MID relate;  // 关联信息: 与告警相关的关联信息,保存的是关联信号对应的MID信息.
            public float valuealarm;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public char[] unit;	// 关联信号的单位(6 - 1)
            [MarshalAs(UnmanagedType.Struct)]
            public MID limit;
            public float limitalarm;    // 门限

            // 告警消除时间
            public byte isclear;	// 告警是否清除,布尔型
            [MarshalAs(UnmanagedType.Struct)]
            public SystemTime timeclear;
            public byte signalclear;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
            public char[] explainclear;
            public float valueclear;
            public float limitclear;

            // 告警确认时间
            public byte isconfirmed;	// 告警是否确认,布尔型
            [MarshalAs(UnmanagedType.Struct)]
            public SystemTime timeconfirm;
            /// <summary>
            /// operator_id is declared as bytes rather than chars, so its 7 bytes are copied with
            /// no text conversion.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] operator_id;

            // 告警发生时间
            [MarshalAs(UnmanagedType.Struct)]
            public SystemTime timeprompt;
            public byte isFixed;    //告警是否固定
        };

        // 系统时间类型
        [StructLayout(LayoutKind.Sequential, Pack = 1)] 
        public struct SystemTime
        {
            /// <summary>
            /// Eight ushort fields, 16 bytes in all, in the same order as the Win32 SYSTEMTIME
            /// structure, with DayOfWeek between Month and Day.
            /// </summary>
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort Milliseconds;
        };

        // 信号量标识类型
        [StructLayout(LayoutKind.Sequential, Pack = 1)] 
        public struct MID
        {
            /// <summary>
            /// With Pack = 1 the ushort follows the byte immediately, so MID is 3 bytes rather than
            /// 4.
            /// </summary>
            public byte subdevice_id;
            public ushort mete_type;
        };

        // 告警统计信息类型
        [StructLayout(LayoutKind.Sequential, Pack = 1)] 
        public struct COUNTINFO
        {
            /// <summary>
            /// Each entry is 12 bytes. AlarmBoxLinkageNotify raises alarm and confirm and zeroes
            /// them on login; total is never assigned there.
            /// </summary>
            public uint total;
            public uint alarm;
            public uint confirm;
        };
    }
}
