/*
 * Sends alarm notices as SMS through a modem using the native SmsAT.dll. The file also declares
 * DLLImportor's P/Invoke bindings to SMSGate.dll, SmsCfg.dll and SmsAT.dll, which both sender
 * classes call. Initialize opens the modem link through InitCommu. SendMessage builds the text
 * from the ModemMessage's time, device name and cleared flag, plus AlarmTypeName and
 * MessageSummary. It then passes that text and the device number to SendMsg. Send errors are
 * logged rather than rethrown, unlike in MessageSendByGateWay. UnInitialize calls ExitModule only
 * when the modem was initialized.
 */
using System;
using System.Text;
using TORTAVIA.NetView.Module;
using System.Runtime.InteropServices;
using ICSharpCode.Core;

namespace MessageLinkageNotify
{
  public class MessageSendByModem : IMessage
  {
      private bool m_IsInitialized = false;

      /// <summary>
      /// Starts as a new ModemMessage and can be replaced through the ModemMessage property.
      /// SendMessage reads its isclear, timeClear, timealarm, devicename and devicebp fields.
      /// </summary>
      private ModemMessage m_ModemMessage = new ModemMessage();

      /// <summary>
      /// Appended as the last part of the SMS text. It stays empty unless MessageSummary is set.
      /// </summary>
      private string m_MessageSummary = "";

      private string m_AlarmTypeName = "";

      /// <summary>
      /// 构造Modem短信对象
      /// </summary>
      public MessageSendByModem()
      {
      }

      /// <summary>
      /// 消息属性
      /// </summary>
      public ModemMessage ModemMessage
      {
          get
          {
              return m_ModemMessage;
          }
          set
          {
              m_ModemMessage = value;
          }
      }

      /// <summary>
      /// 初始化短信网关
      /// </summary>
      public void Initialize()
      {
          if (m_IsInitialized)
              return;

          // Exceptions from InitCommu are rethrown wrapped, whereas SendMessage only logs its
          // exceptions.
          try
          {
              //加载AT
              // Set only when InitCommu returns true, so a failure or a throw leaves the object
              // uninitialized and the next call tries again.
              m_IsInitialized = DLLImportor.InitCommu();
          }
          catch (Exception ex)
          {
              throw new Exception(ex.ToString());
          }
      }

      /// <summary>
      /// 发送短信
      /// </summary>
      public void SendMessage()
      {
          try
          {
              string timealarm;
              string messageRealContent;
              // isclear equal to 1 selects the clear time and the word 已消除. Any other value
              // selects the alarm time and 已产生.
              if (m_ModemMessage.isclear == 1)
              {
                  // The DateTime constructor throws ArgumentOutOfRangeException for an invalid
                  // part such as a month of 0. The catch below logs it, and no SMS is sent.
                  DateTime clearTime = new DateTime((int)m_ModemMessage.timeClear.wYear, (int)m_ModemMessage.timeClear.wMonth, (int)m_ModemMessage.timeClear.wDay, (int)m_ModemMessage.timeClear.wHour, (int)m_ModemMessage.timeClear.wMinute, (int)m_ModemMessage.timeClear.wSecond);
                  timealarm = clearTime.ToString("yyyy-MM-dd HH:mm:ss"); 
              }
              else
              {
                  DateTime alarmTime = new DateTime((int)m_ModemMessage.timealarm.wYear, (int)m_ModemMessage.timealarm.wMonth, (int)m_ModemMessage.timealarm.wDay, (int)m_ModemMessage.timealarm.wHour, (int)m_ModemMessage.timealarm.wMinute, (int)m_ModemMessage.timealarm.wSecond);
                  timealarm = alarmTime.ToString("yyyy-MM-dd HH:mm:ss"); 
              }
              // With isclear set to 1, devicename "D1", AlarmTypeName "T" and MessageSummary "S",
              // the text becomes "<clear time> 设备 [D1] 已消除 T S".
              string messageContentFormat = "{0} 设备 [{1}] {2} {3} {4}";
              // The result has the form "<time> 设备 [<devicename>] 已产生 <type> <summary>", with time
              // as yyyy-MM-dd HH:mm:ss.
              messageRealContent = string.Format(messageContentFormat,
                  timealarm, m_ModemMessage.devicename,
                  m_ModemMessage.isclear == 1 ? "已消除" : "已产生",
                  m_AlarmTypeName, m_MessageSummary);

              //用AT发短信
              bool bResult = DLLImportor.SendMsg(m_ModemMessage.devicebp, System.Text.Encoding.Default.GetByteCount(m_ModemMessage.devicebp),
                  messageRealContent, System.Text.Encoding.Default.GetByteCount(messageRealContent));
              // Both byte counts use the system default ANSI code page, the same encoding that
              // CharSet.Ansi marshalling applies to the strings. The bool result is only logged.
              LoggingService.Debug("短信发送结果:" + bResult.ToString());
          }
          catch (Exception ex)
          {
              // The caller is not told about the failure. It only appears in the log.
              LoggingService.Error(ex);
          }
      }
      
      /// <summary>
      /// 释放短信网关
      /// </summary>
      public void UnInitialize()
      {
          // The check means ExitModule runs only after a successful Initialize, and only once per
          // Initialize. The flag is cleared before the native call.
          if (m_IsInitialized)
          {
              m_IsInitialized = false;
              DLLImportor.ExitModule();
          }
      }

      /// <summary>
      /// 是否初始化账户信息
      /// </summary>
      public bool IsInitialized
      {
          get { return m_IsInitialized; }
      }

      /// <summary>
      /// 告警描述
      /// </summary>
      public string MessageSummary
      {
          get
          {
              return m_MessageSummary;
          }
          set
          {
              if (m_MessageSummary != value)
              {
                  m_MessageSummary = value;
              }
          }
      }

      /// <summary>
      /// 告警类型名称
      /// </summary>
      public string AlarmTypeName
      {
          get
          {
              return m_AlarmTypeName;
          }
          set
          {
              m_AlarmTypeName = value;
          }
      }

  }

    /// <summary>
    /// 动态加载SMSGateDll.dll
    /// DLL函数导出导入模块
    /// </summary>
    internal class DLLImportor
    {
        /// <summary>
        /// 初始化SMSGateway
        /// </summary>
        /// <param name="URL">运营商网关访问URL</param>
        /// <param name="CompanyID">企业账号</param>
        /// <param name="CompanyPassword">企业账号密码</param>
        /// <param name="Port">评比服务端口</param>
        [DllImport("SMSGate.dll", EntryPoint = "InitSendDll", CharSet = CharSet.Ansi)]
        public static extern int InitMessageGateWay(string URL, string CompanyID, string CompanyPassword, uint Port);

        /// <summary>
        /// 发送短信息
        /// </summary>
        /// <param name="CorporatorID">法人号(企业账户)</param>
        /// <param name="PhoneNO">目的号码</param>
        /// <param name="Context">短信内容</param>
        /// <returns></returns>
        [DllImport("SMSGate.dll", EntryPoint = "SMSSend", CharSet = CharSet.Ansi)]
        public static extern int SendMessage(string CorporatorID, string PhoneNO, string Context);

        /// <summary>
        /// 加载短信Modem
        /// </summary>
        /// <returns></returns>
        [DllImport("SmsCfg.dll", EntryPoint = "InitModule", CharSet = CharSet.Ansi)]
        public static extern int InitMessageModem();

        /// <summary>
        /// 发送短消息
        /// </summary>
        /// <param name="MessageInformation"></param>
        /// <returns></returns>
        [DllImport("SmsCfg.dll", EntryPoint = "DealAlarmEventEx", CharSet = CharSet.Ansi)]
        public static extern bool SendMessage(ModemMessage MessageInformation);

        /// <summary>
        /// 配置SMSCfg.dll
        /// </summary>
        [DllImport("SmsCfg.dll", EntryPoint = "ConfigModule", CharSet = CharSet.Ansi)]
        public static extern void ConfigMessageModem();

        /// <summary>
        /// 释放短信Modem
        /// </summary>
        /// <returns></returns>
        [DllImport("SmsCfg.dll", EntryPoint = "ExitModule", CharSet = CharSet.Ansi)]
        public static extern int UnInitMessageModem();

        #region AT方式相关
        /// <summary>
        /// Returns true on success. MessageSendByModem.Initialize stores this value directly as its
        /// initialized flag.
        /// </summary>
        [DllImport("SmsAT.dll", EntryPoint = "InitCommu", CharSet = CharSet.Ansi)]
        public static extern bool InitCommu();

        /// <summary>
        /// Takes the destination number and the message text, each followed by its length in bytes
        /// as counted by the caller.
        /// </summary>
        [DllImport("SmsAT.dll", EntryPoint = "SendMsg", CharSet = CharSet.Ansi)]
        public static extern bool SendMsg(string number, int length, string content,int contentlength);

        /// <summary>
        /// Declared but not called by either sender class shown here.
        /// </summary>
        [DllImport("SmsAT.dll", EntryPoint = "ConfigModule", CharSet = CharSet.Ansi)]
        public static extern void ConfigModule();

        /// <summary>
        /// Bound to the ExitModule export of SmsAT.dll, separate from the SmsCfg.dll export of the
        /// same name that UnInitMessageModem binds.
        /// </summary>
        [DllImport("SmsAT.dll", EntryPoint = "ExitModule", CharSet = CharSet.Ansi)]
        public static extern bool ExitModule();

        #endregion
    }
}
