/*
 * Holds shared UI resources: frame colors, fixed Chinese message strings and the BarState
 * dictionary from play-state number to status text. The static constructor fills BarState with 23
 * entries keyed by PlayStateType values. It then merges in entries with negative codes read from
 * system_message.xml in the application folder. PlatStateManager builds its state list from this
 * dictionary, so its contents at that moment decide which states exist there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    #region 资源
    static class Resource
    {
        /// <summary>
        /// These fields are internal and writable rather than readonly, so a change made anywhere
        /// in the assembly is seen by all later readers.
        /// </summary>
        internal static Color ActivatedFrameColor = Color.Lime;
        internal static Color DeActivatedFrameColor = Color.Blue;
        internal static Color FrameColor = Color.DarkGray;
        internal static Color SelectedDeActivatedFrameColor = Color.DeepSkyBlue;
        internal static String DataRateMeasurement = "kbps";
        internal static String UnInitialized = "未初始化控件!";
        internal static String PlayVideoError = "PlayVideo Error";
        internal static String Initialized = "控件已经初始化！";
        internal static String ArgNull = "参数为空";
        /// <summary>
        /// Same instance that BarState returns. Keys are ints, not PlayStateType values, so callers
        /// cast the enum to look up text.
        /// </summary>
        internal static Dictionary<Int32, String> m_BarState = new Dictionary<Int32, String>();
        internal static String Enabled = "启用";
        internal static String Disabled = "禁用";
        internal static String MouseControl = "鼠标控制......";
        internal static String PlaySound = "播放声音......";
        internal static String StopSound = "停止声音......";
        internal static String ChangePlayMode = "切换播放模式:";
        internal static String CatchPicture = "抓图:";
        internal static String RecordVideo = "录像:";
        internal static String LightPowerOn = "打开云台灯光电源:";
        internal static String LightPowerOff = "关闭云台灯光电源:";
        internal static String FanPowerOn = "打开风扇电源:";
        internal static String FanPowerOff = "关闭风扇电源:";
        internal static String WiperPowerOn = "打开雨刷电源:";
        internal static String WiperPowerOff = "关闭雨刷电源:";
        internal static String HeadterPowerOn = "打开加热器电源:";
        internal static String HeaterPowerOff = "关闭加热器电源:";
        internal static String AUXPowerOn = "打开辅助设备电源:";
        internal static String AUXPowerOff = "关闭辅助设备电源:";
        internal static String Begin = "开始";
        internal static String End = "结束";
        internal static String ZoomIn = "倍率变大:";
        internal static String ZoomOut = "倍率变小:";
        internal static String FocusIn = "焦点前调:";
        internal static String FocusOut = "焦点后调:";
        internal static String IRISEnglarge = "光圈扩大:";
        internal static String IRISShring = "光圈变小:";
        internal static String TiltUP = "云台向上:";
        internal static String TiltDown = "云台向下:";
        internal static String PanLeft = "云台向左:";
        internal static String PanRight = "云台向右:";
        internal static String PanAuto = "云台自动";
        internal static String AddPrePosition = "增加预置位:";
        internal static String RemovePrePosition = "删除预置位:";
        internal static String GoToPrePosition = "转到预置位:";      
        internal static String PlayVideo = "播放视频:";
        internal static String Device = "设备:";
        internal static String AlarmCancel = "消除告警:";
        internal static String AlarmRaised = "发生告警:"; 
        internal static String StopPlayVideo = "停止播放视频:";
        internal static String StopRecordVideo = "停止录像:";
        internal static String PlayScreenWall = "播放电视墙:";
        internal static String ReleaseScreenWall = "释放电视墙:";
        internal static String Patroling = "正在巡检...";








        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every PlayStateType value listed here must
        /// be distinct. Otherwise the type initializer fails and any access to Resource throws
        /// TypeInitializationException.
        /// </summary>
        static Resource()
        {
            m_BarState.Add((int)PlayStateType.Other, "其它");
            m_BarState.Add((int)PlayStateType.Ready, "准备就绪");
            m_BarState.Add((int)PlayStateType.Connecting, "正在连接...");
            m_BarState.Add((int)PlayStateType.Connected, "连接成功...");
            m_BarState.Add((int)PlayStateType.Connected_Fail, "连接失败...");
            m_BarState.Add((int)PlayStateType.Getting_Router, "正在获取视频路由...");
            m_BarState.Add((int)PlayStateType.ReConnecting, "正在重新连接...");
            m_BarState.Add((int)PlayStateType.Requesting_Video, "请求视频...");
            m_BarState.Add((int)PlayStateType.Requested_Fail, "请求视频失败,状态可以预留");
            m_BarState.Add((int)PlayStateType.Playing, "正在播放...");
            m_BarState.Add((int)PlayStateType.Playing_Recording, "播放并且录像...");
            m_BarState.Add((int)PlayStateType.Interrupt_Video, "视频中断");
            m_BarState.Add((int)PlayStateType.Interrupt_Recording, "视频中断并且录像");
            m_BarState.Add((int)PlayStateType.Stop, "停止");
            m_BarState.Add((int)PlayStateType.GettingRouter_Overtime, "获取视频路由超时");
            m_BarState.Add((int)PlayStateType.Geted_NonRouter, "未获取到视频路由");
            m_BarState.Add((int)PlayStateType.Requesting_Overtime, "申请视频超时");
            m_BarState.Add((int)PlayStateType.Connecting_Overtime, "连接超时");
            m_BarState.Add((int)PlayStateType.User_Halt, "用户被停用");
            m_BarState.Add((int)PlayStateType.Connect_Error, "连接错误");
            m_BarState.Add((int)PlayStateType.PU_OffLine, "PU不在线");
            m_BarState.Add((int)PlayStateType.Pause_Replay_VideoFile, "暂停文件回放...");
            m_BarState.Add((int)PlayStateType.COM_INIT_Error, "解码错误,请安装相应解码器...");
            // Runs after the fixed entries, so its ContainsKey check sees them and XML text never
            // replaces them.
            InitSystemMessage();
        }

        #region 系统状态告警信息
        /// <summary>
        /// 初始化系统状态告警信息
        /// </summary>
        private static void InitSystemMessage()
        {
            // Unlike PlayState's loader, this one checks ContainsKey. When two entries carry code
            // -2, the first text stays and the second is skipped without an exception.
            XmlDocument _doc = null;
            try
            {
                //根据配置文件信息加载国际化信息
                String lan = "en_info";

                // Picks the zh_info attribute only for language "cn-gb", otherwise en_info.
                if (ResourceService.Language == "cn-gb")
                {
                    lan = "zh_info";
                }

                if (_doc == null)
                {
                    _doc = new XmlDocument();
                    try
                    {
                        // On a failed load the error is logged and the load is retried once on a
                        // new document. A second failure reaches the outer catch, leaving only the
                        // 23 fixed entries.
                        _doc.Load(Application.StartupPath + "\\system_message.xml");
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error("Load system_message.xml error:" + ex.Message);
                        _doc = new XmlDocument();
                        _doc.Load(Application.StartupPath + "\\system_message.xml");
                    }
                }

                XmlNode node = _doc.DocumentElement;
                // Entries come from the children of the root element's last child. A missing root,
                // or a root with no children, makes this or the next line throw into the outer
                // catch.
                XmlNode errorNode = node.LastChild;
                XmlNodeList errorList = errorNode.ChildNodes;
                foreach (XmlNode errorNodes in errorList)
                {
                    try
                    {
                        // Non-element children such as comments fail this cast and are logged by
                        // the inner catch without stopping the loop.
                        XmlElement error = (XmlElement)errorNodes;
                        // Example: code="-7" not yet present adds key -7 with the chosen language
                        // text. code="5" is skipped as non-negative. A missing or non-numeric code
                        // makes int.Parse throw into the inner catch.
                        if (int.Parse(error.GetAttribute("code")) < 0 && !m_BarState.ContainsKey(int.Parse(error.GetAttribute("code"))))
                            Resource.m_BarState.Add(
                                  int.Parse(error.GetAttribute("code")),
                                  error.GetAttribute(lan));
                    }
                    catch (Exception x)
                    {
                        LoggingService.Error(x.ToString());
                    }
                }//end foreach (XmlNode errorNodes in errorList)

            }//end try
            catch (Exception ex)
            {
                _doc = null;
                LoggingService.Error(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Returns the dictionary itself, not a copy, so PlatStateManager's iteration sees
        /// everything added by the static constructor.
        /// </summary>
        internal static Dictionary<Int32, String> BarState
        {
            get
            {
                return m_BarState;
            }
        }
    }
    #endregion
}
