/*
 * Sends an alarm as a text message to one or more phone numbers, either through a message gateway
 * or through a GSM modem that every instance shares. The register creates a notifier for each
 * linkage, and the UI info supplies the editor form that edits the notifier's three saved
 * settings. DoNotify builds the message from the alarm and sends it while holding a static lock.
 * Logging out takes the same lock and shuts down the shared modem, so it can never be torn down in
 * the middle of a batch of sends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlarmLinkage;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace MessageLinkageNotify
{
    /// <summary>
    /// 短信发送方式
    /// </summary>
    public enum MessageSendMode
    {
        /// <summary>
        /// 通过短信网关(SMSGate.dll)
        /// </summary>
        GateWay = 0,
        /// <summary>
        /// 通过GSM Modem(SmsAT.dll)
        /// </summary>
        Modem = 1
    }

    /// <summary>
    /// 短信联动：告警产生（和清除）时把告警内容用短信发给PhoneNO中的手机号，多个号码以';'分隔。
    /// </summary>
    [DefaultLinkageNotifyUIInfo(typeof(MessageLinkageNotifyUIInfo))]
    public class MessageLinkageNotify : ILinkageNotify, IIDName
    {
        //Modem只初始化一次，所有短信联动共用
        private static MessageSendByModem s_Modem = new MessageSendByModem();
        /// <summary>
        /// Guards s_Modem, which every notifier shares. DoNotify holds it for the whole send, in
        /// both modes, so notifications from different instances go out one at a time. The logout
        /// handler also takes it before uninitializing the modem.
        /// </summary>
        private static object s_Lock = new object();

        /// <summary>
        /// The register that created this notifier; it is exposed through Register.
        /// </summary>
        private ILinkageNotifyRegister m_Register;
        private string m_PhoneNO = "";
        private MessageSendMode m_Mode = MessageSendMode.GateWay;
        private bool m_IsNotifyAlarmElimination = true;
        /// <summary>
        /// A slot for callers, exposed through Data; this class never reads it.
        /// </summary>
        private object m_Data;

        /// <summary>
        /// A static constructor runs once per process, so the logout handler is subscribed once no
        /// matter how many notifiers exist.
        /// </summary>
        static MessageLinkageNotify()
        {
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }

        /// <summary>
        /// Releases the shared modem. A later DoNotify in modem mode calls Initialize again before
        /// it sends.
        /// </summary>
        static void Instance_Logouted(object sender, EventArgs e)
        {
            lock (s_Lock)
            {
                s_Modem.UnInitialize();
            }
        }

        public MessageLinkageNotify(ILinkageNotifyRegister Register)
        {
            m_Register = Register;
        }

        /// <summary>
        /// 接收短信的手机号，多个号码以';'分隔。
        /// </summary>
        [LocalSaved]
        public string PhoneNO
        {
            get { return m_PhoneNO; }
            // Null is stored as an empty string, so the Split in DoNotify never gets null. An
            // empty value sends nothing in modem mode.
            set { m_PhoneNO = value == null ? "" : value; }
        }

        [LocalSaved]
        public MessageSendMode Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        [LocalSaved]
        public bool IsNotifyAlarmElimination
        {
            get { return m_IsNotifyAlarmElimination; }
            set { m_IsNotifyAlarmElimination = value; }
        }

        public ILinkageNotifyRegister Register
        {
            get { return m_Register; }
        }

        public string Description
        {
            get { return MessageLinkageNotifyString.Description; }
        }

        /// <summary>
        /// 发送告警短信，内容为“时间 设备 [设备名] 已产生/已消除 告警类型 告警级别”。
        /// </summary>
        public void DoNotify(AlarmEventArgs e)
        {
            // 告警确认不发短信
            if (e.IsConfirmAction)
            {
                return;
            }
            Alarm alarm = e.Alarm;
            string deviceName = alarm.Device == null ? "" : alarm.Device.Name;
            string alarmTypeName = alarm.Fault == null ? "" : alarm.Fault.Name;
            // The level text is the Level label plus one character: High gives 高, Middle gives 中,
            // and every other level falls through to 低.
            string summary = MessageLinkageNotifyString.Level
                + (alarm.Level == AlarmLevel.High ? "高" : (alarm.Level == AlarmLevel.Middle ? "中" : "低"));
            LoggingService.Debug("短信联动: " + deviceName + " " + alarmTypeName + " " + e.State.ToString());
            lock (s_Lock)
            {
                if (m_Mode == MessageSendMode.Modem)
                {
                    ModemMessage message = new ModemMessage();
                    // A raised alarm (State true) gives isclear 0, and a clearance gives 1.
                    message.isclear = e.State ? 0 : 1;
                    message.timealarm = new SYSTEMTIME(alarm.DateTime);
                    // For a raised alarm the clear time is the alarm time. For a clearance it is
                    // the time the notification is handled.
                    message.timeClear = new SYSTEMTIME(e.State ? alarm.DateTime : DateTime.Now);
                    message.devicename = deviceName;
                    // The alarm type and summary go on the shared modem before Initialize. The
                    // lock keeps another notifier from overwriting them in the middle of this
                    // batch.
                    s_Modem.AlarmTypeName = alarmTypeName;
                    s_Modem.MessageSummary = summary;
                    s_Modem.Initialize();
                    // "138;;139 " splits into "138", "" and "139 ", so messages go to 138 and 139
                    // and the empty part is skipped. The same message object is reused, and only
                    // devicebp changes for each number.
                    foreach (string phone in m_PhoneNO.Split(';'))
                    {
                        if (phone.Trim().Length == 0)
                        {
                            continue;
                        }
                        message.devicebp = phone.Trim();
                        s_Modem.ModemMessage = message;
                        s_Modem.SendMessage();
                    }
                }
                else
                {
                    MessageSendByGateWay gateWay = new MessageSendByGateWay();
                    // The gateway gets the whole ';'-separated string without splitting it.
                    gateWay.PhoneNO = m_PhoneNO;
                    // The time is the alarm time for a raised alarm and the current time for a
                    // clearance, formatted yyyy-MM-dd HH:mm:ss, followed by the device, the state
                    // word, the alarm type and the level.
                    gateWay.MessageContent = string.Format("{0} 设备 [{1}] {2} {3} {4}",
                        (e.State ? alarm.DateTime : DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"), deviceName,
                        e.State ? "已产生" : "已消除", alarmTypeName, summary);
                    // Unlike the shared modem, a new gateway is created, initialized and
                    // uninitialized on every notification.
                    gateWay.Initialize();
                    gateWay.SendMessage();
                    gateWay.UnInitialize();
                }
            }
        }

        public override string ToString()
        {
            // For example, the phone label followed by the stored numbers, as in "手机号:" plus
            // "138;139".
            return MessageLinkageNotifyString.PhoneNO + m_PhoneNO;
        }

        public string ID
        {
            // The notifier and its register return the same ID, so both identify the same kind of
            // linkage.
            get { return MessageLinkageNotifyString.MessageLinkageNotify; }
        }

        public string Name
        {
            get { return MessageLinkageNotifyString.Name; }
        }

        public object Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
    }

    public class MessageLinkageNotifyRegister : ILinkageNotifyRegister, IIDName, ICommand
    {
        public ILinkageNotify GetLinkageNotify()
        {
            // Each call returns a new notifier that holds a reference back to this register.
            return new MessageLinkageNotify(this);
        }

        #region IIDName Members

        public string ID
        {
            get { return MessageLinkageNotifyString.MessageLinkageNotify; }
        }

        public string Name
        {
            get { return MessageLinkageNotifyString.Name; }
        }

        #endregion

        #region ICommand Members

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public event EventHandler OwnerChanged;

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }

    /// <summary>
    /// 短信联动的图标和编辑器。
    /// </summary>
    public class MessageLinkageNotifyUIInfo : LinkageUIInfo
    {
        public override ILinkageNotifyEditor DefaultEditor
        {
            // Each access builds a new editor form.
            get { return new MessageLinkageNotifyEditorForm(); }
        }

        public override Image Image
        {
            get { return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.Message.Icon"); }
        }
    }

    /// <summary>
    /// 短信联动的编辑窗口：手机号、发送方式和告警清除时是否发送。
    /// </summary>
    public class MessageLinkageNotifyEditorForm : LinkageNotifyEditorForm<MessageLinkageNotify>
    {
        private TextBox m_PhoneNO = new TextBox();
        private RadioButton m_GateWay = new RadioButton();
        private RadioButton m_Modem = new RadioButton();
        private CheckBox m_Elimination = new CheckBox();
        private Button m_Ok = new Button();
        private Button m_Cancel = new Button();

        public MessageLinkageNotifyEditorForm()
        {
            this.Text = MessageLinkageNotifyString.Name;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(380, 165);

            Label phoneLabel = new Label();
            phoneLabel.Text = MessageLinkageNotifyString.PhoneNO;
            phoneLabel.Location = new Point(10, 13);
            phoneLabel.AutoSize = true;
            m_PhoneNO.Location = new Point(100, 10);
            m_PhoneNO.Width = 270;
            m_GateWay.Text = "短信网关";
            m_GateWay.Location = new Point(100, 40);
            m_Modem.Text = "GSM Modem";
            m_Modem.Location = new Point(220, 40);
            m_Elimination.Text = "告警清除时也发送短信";
            m_Elimination.Location = new Point(100, 70);
            m_Elimination.Width = 270;
            m_Ok.Text = "确定";
            m_Ok.Location = new Point(210, 130);
            m_Ok.Click += new EventHandler(Ok_Click);
            m_Cancel.Text = "取消";
            m_Cancel.Location = new Point(295, 130);
            // Cancel closes the dialog through its DialogResult without writing anything back.
            m_Cancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { phoneLabel, m_PhoneNO, m_GateWay, m_Modem, m_Elimination, m_Ok, m_Cancel });
            this.AcceptButton = m_Ok;
            this.CancelButton = m_Cancel;
        }

        public override void Init(ILinkageNotify bi)
        {
            // Any other notifier type leaves m_Notify null. OK then only closes the dialog.
            m_Notify = bi as MessageLinkageNotify;
            if (m_Notify == null)
            {
                return;
            }
            m_PhoneNO.Text = m_Notify.PhoneNO;
            // Mode has two values, so exactly one of the two radio buttons starts out checked.
            m_GateWay.Checked = m_Notify.Mode == MessageSendMode.GateWay;
            m_Modem.Checked = m_Notify.Mode == MessageSendMode.Modem;
            m_Elimination.Checked = m_Notify.IsNotifyAlarmElimination;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (m_Notify != null)
            {
                // Numbers are trimmed as a whole. The mode falls back to GateWay unless the modem
                // button is checked.
                m_Notify.PhoneNO = m_PhoneNO.Text.Trim();
                m_Notify.Mode = m_Modem.Checked ? MessageSendMode.Modem : MessageSendMode.GateWay;
                m_Notify.IsNotifyAlarmElimination = m_Elimination.Checked;
            }
            // On a modal dialog, setting DialogResult closes it.
            this.DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// 短信联动的字符串
    /// </summary>
    public static class MessageLinkageNotifyString
    {
        /// <summary>
        /// This one string serves as the ID of both the notifier and the register.
        /// </summary>
        public static string MessageLinkageNotify = "MessageLinkageNotify";
        public static string Name = "短信通知";
        public static string Description = "告警来时，通过短信通知用户";
        public static string PhoneNO = "手机号:";
        public static string Level = "级别:";
        public static string GateWayConfig = "短信网关配置";
    }
}
