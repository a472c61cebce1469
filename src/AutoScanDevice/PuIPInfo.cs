using System;
using System.Runtime.InteropServices;
using TORTAVIA.NetView.Module.Entity;

namespace AutoScanDevice
{
    /// <summary>
    /// Field order and every SizeConst fix the native record's layout, since structs default to
    /// sequential layout. Reordering, inserting or resizing a field shifts every later offset. With
    /// no CharSet given, the char arrays marshal as ANSI, one byte per element.
    /// </summary>
    public struct PuIPInfo
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] puId;

        /// <summary>
        /// 产品IP地址
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] puIP;


        /// <summary>
        /// 端口
        /// </summary>
        public int puPort;

        /// <summary>
        /// 产品名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 101)]
        public char[] puName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] PPPoeName;



        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] puModel;

        /// <summary>
        /// 产品类型
        /// </summary>
        public int puType;

        /// <summary>
        /// 产品版本
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] puVersion2;

        /// <summary>
        /// 视频输入通道数
        /// </summary>
        public int videoNum;

        /// <summary>
        /// 码流输出路数
        /// </summary>
        public int streamNum;

        /// <summary>
        /// 开关量输入通道数
        /// </summary>
        public Int32 DINum;

        /// <summary>
        /// 开关量输出路数
        /// </summary>
        public Int32 DONum;

        /// <summary>
        /// 磁盘路数
        /// </summary>
        public Int32 diskNum;

        /// <summary>
        /// SIM卡数量数
        /// </summary>
        public Int32 simCardNum;

        /// <summary>
        /// 音频输入方式
        /// </summary>
        public Int32 audioMode;

        /// <summary>
        /// 区分设备是单声道还是立体声
        /// 0：单声道
        /// 1：G722立体声
        /// </summary>
        public int bVCCMode;

        public int compoundNum;
    };



    

    /// <summary>
    /// Reports one scanned device; isNew tells a newly found device from an update to one already
    /// listed.
    /// </summary>
    public delegate void UpdateDeviceList(EncoderDevice encoder, bool isNew);


}
