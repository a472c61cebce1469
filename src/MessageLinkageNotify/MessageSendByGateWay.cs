/*
 * Sends SMS through the native SMSGate.dll by way of DLLImportor, using gateway account settings
 * plus a recipient list and message text. The settings come either from constructor arguments or
 * from the user's property service. The parameterless constructor and Refresh read the keys that
 * MessageGateWayEditorPanel saves. Initialize passes the URL, account, password and port to the
 * native gateway once. Later calls return early until UnInitialize clears the flag. SendMessage
 * splits PhoneNO on semicolons and sends the same content from CorporatorID to each number.
 */
using System;
using TORTAVIA.NetView.Module;

namespace MessageLinkageNotify
{
  public class MessageSendByGateWay:IMessage
  {
      #region 字段
      /// <summary>
      /// Stored as uint to match the native InitSendDll signature. When read from settings it is
      /// bounded to the ushort range by Convert.ToUInt16.
      /// </summary>
      private uint m_Port;

      /// <summary>
      /// Becomes true only when InitMessageGateWay returns without throwing. Initialize then skips
      /// any repeat calls until UnInitialize resets it.
      /// </summary>
      private bool m_IsInitialized = false;

      private string m_GateWayURL = "";

      private string m_CompanyID = "";

      private string m_CompanyPassword = "";

      private string m_CorporatorID = "";

      /// <summary>
      /// May hold several numbers separated by ';'. SendMessage sends one message per entry.
      /// </summary>
      private string m_PhoneNO = "";

      private string m_MessageContent = "";

      #endregion 

      /// <summary>
      /// 构造服务网关器类
      /// </summary>
      public MessageSendByGateWay()
      {
          //从配置文件获取配置信息
          m_GateWayURL = ModuleManager.Instance.Context.User.PropertyService.Get<string>("GateWayURL", "");
          // The stored int goes through Convert.ToUInt16, which throws OverflowException for a
          // negative value or anything above 65535. For example, a saved 70000 makes this
          // constructor throw. The ushort result then widens to uint.
          m_Port = Convert.ToUInt16(ModuleManager.Instance.Context.User.PropertyService.Get<int>("GateWayPort", 80));
          m_CompanyID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyID", "");
          m_CompanyPassword = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyPassword", "");
          m_CorporatorID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CorporatorID", "");

      }

      /// <summary>
      /// 构造服务网关器类
      /// </summary>
      /// <param name="GateWayURL">网关访问地址</param>
      /// <param name="CompanyID">企业账号</param>
      /// <param name="CompanyPassword">企业账号密码</param>
      /// <param name="Port">网关服务端口</param>
      public MessageSendByGateWay(string GateWayURL,string CompanyID,string CompanyPassword,uint Port)
      {
          // This constructor leaves CorporatorID, PhoneNO and MessageContent at their empty-string
          // initializers.
          m_GateWayURL = GateWayURL;
          m_CompanyID = CompanyID;
          m_CompanyPassword = CompanyPassword;
          m_Port = Port;
      }

      /// <summary>
      /// 构造服务网关器类
      /// </summary>
      /// <param name="GateWayURL">网关访问地址</param>
      /// <param name="CompanyID">企业账号</param>
      /// <param name="CompanyPassword">企业账号密码</param>
      /// <param name="Port">网关服务端口</param>
      /// <param name="CorporatorID">法人号</param>
      /// <param name="PhoneNO">手机</param>
      /// <param name="MessageContent">短信内容</param>
      public MessageSendByGateWay(string GateWayURL, string CompanyID, string CompanyPassword, uint Port,string CorporatorID,string PhoneNO,string MessageContent):
          this(GateWayURL,CompanyID,CompanyPassword,Port)
      {
          // The chained four-argument constructor has already set the URL, account, password and
          // port before these three fields are assigned.
          m_CorporatorID = CorporatorID;
          m_PhoneNO = PhoneNO;
          m_MessageContent = MessageContent;
      }

      /// <summary>
      /// 网关访问地址
      /// </summary>
      public string GateWayURL
      {
          get
          {
              return m_GateWayURL;
          }
          set
          {
              if (m_GateWayURL != value)
              {
                  m_GateWayURL = value;
              }
          }
      }
      /// <summary>
      /// 企业账户，用于接口验证
      /// </summary>
      public string CompanyID
      {
          get
          {
              return m_CompanyID;
          }
          set
          {
              if (m_CompanyID != value)
              {
                  m_CompanyID = value;
              }
          }
      }
      /// <summary>
      /// 企业账户密码，用于登录验证
      /// </summary>
      public string CompanyPassword
      {
          get
          {
              return m_CompanyPassword;
          }
          set
          {
              if (m_CompanyPassword != value)
              {
                  m_CompanyPassword = value;
              }
          }
      }

      /// <summary>
      /// 访问端口
      /// </summary>
      public uint Port
      {
          get
          {
              return m_Port;
          }
          set
          {
              if (m_Port != value)
              {
                  m_Port = value;
              }
          }
      }

      /// <summary>
      /// 法人账户，用于发送短信的来源地址
      /// </summary>
      public string CorporatorID
      {
          get
          {
              return m_CorporatorID;
          }
          set
          {
              if (m_CorporatorID != value)
              {
                  m_CorporatorID = value;
              }
          }
      }
      /// <summary>
      /// 手机号，接收短信人的移动号码
      /// </summary>
      public string PhoneNO
      {
          get
          {
              return m_PhoneNO;
          }
          set
          {
              if (m_PhoneNO != value)
              {
                  m_PhoneNO = value;
              }
          }
      }
      /// <summary>
      /// 短信内容
      /// </summary>
      public string MessageContent
      {
          get
          {
              return m_MessageContent;
          }
          set
          {
              if (m_MessageContent != value)
              {
                  m_MessageContent = value;
              }
          }

      }

      /// <summary>
      /// 刷新短信配置
      /// </summary>
      public void Refresh()
      {
          // Rereads the same keys as the parameterless constructor, with the same 80 default and
          // overflow rule for the port. It does not clear m_IsInitialized. A gateway that is
          // already initialized therefore keeps its old settings until UnInitialize and Initialize
          // are called again.
          m_GateWayURL = ModuleManager.Instance.Context.User.PropertyService.Get<string>("GateWayURL", "");
          m_Port = Convert.ToUInt16(ModuleManager.Instance.Context.User.PropertyService.Get<int>("GateWayPort", 80));
          m_CompanyID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyID", "");
          m_CompanyPassword = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CompanyPassword", "");
          m_CorporatorID = ModuleManager.Instance.Context.User.PropertyService.Get<string>("CorporatorID", "");

      }

      /// <summary>
      /// 初始化短信网关
      /// </summary>
      public void Initialize()
      {
          // Once set, the flag makes repeat calls return without calling the native code.
          if (m_IsInitialized)
              return;

          try
          {

              // The int returned by the native call is not inspected. Only a thrown exception
              // prevents the flag from being set.
              DLLImportor.InitMessageGateWay(m_GateWayURL, m_CompanyID, m_CompanyPassword, m_Port);
              m_IsInitialized = true;
          }
          catch (Exception ex)
          {
              // Any failure is rethrown as a plain Exception whose message is the original's full
              // ToString text. The flag stays false, so a later call tries again.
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
              // "n1;n2;" splits into three entries, the last one empty. Each entry, including the
              // empty one, is passed to the native send as-is.
              string[] strPhoneNos = m_PhoneNO.Split(';');

              //支持同时发送到多个手机
              foreach (string strPhone in strPhoneNos)
              {
                  //短信发送
                  DLLImportor.SendMessage(m_CorporatorID, strPhone, m_MessageContent);
              }
          }
          catch (Exception ex)
          {
              // An exception on one number ends the loop, so numbers after it receive nothing. The
              // wrapped exception then reaches the caller.
              throw new Exception(ex.ToString());
          }
      }
      
      /// <summary>
      /// 释放短信网关
      /// </summary>
      public void UnInitialize()
      {
          // Only the flag is cleared here. No native release function is called by this class.
          m_IsInitialized = false;
      }

      /// <summary>
      /// 是否初始化账户信息
      /// </summary>
      public bool IsInitialized
      {
          get { return m_IsInitialized; }
      }

  }
}
