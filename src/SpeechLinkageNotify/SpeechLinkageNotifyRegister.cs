/*
 * Registers the speech (sound) linkage notification. The register gives its ID and name and
 * creates SpeechLinkageNotify objects. The UI info class supplies the editor form and icon. The
 * editor chooses between the default mode and a user-chosen sound file, plus whether to also play
 * when an alarm clears. SpeechDefaultInfo is one shared object caching the user's default sound
 * file, and it only changes when Refresh is called. The editor calls Refresh when confirming
 * default mode, before asking the notify to refresh its speech config.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlarmLinkage;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace SpeechLinkageNotify
{
    public class SpeechLinkageNotifyRegister : ILinkageNotifyRegister, IIDName, ICommand
    {
        public ILinkageNotify GetLinkageNotify()
        {
            // Each call returns a new notifier that holds a reference back to this register.
            return new SpeechLinkageNotify(this);
        }

        #region IIDName Members

        public string ID
        {
            get { return SpeechLinkageString.SpeechNotify; }
        }

        public string Name
        {
            get { return SpeechLinkageString.PlaySound; }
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
    /// 系统默认的声牌：当前用户属性中的默认语音文件，默认模式的语音联动使用它。
    /// 为空时按告警类型使用AlarmSoundService中配置的声音。
    /// </summary>
    public class SpeechDefaultInfo
    {
        /// <summary>
        /// Created on the first read of Instance and then shared by every caller in the process.
        /// </summary>
        private static SpeechDefaultInfo m_Instance;
        /// <summary>
        /// Stays empty until Refresh runs, even if the user property already has a value.
        /// </summary>
        private string m_SoundFile = "";

        public static SpeechDefaultInfo Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new SpeechDefaultInfo();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 重新读取默认语音文件。
        /// </summary>
        public void Refresh()
        {
            // Reads the current user's property; when the key is absent the fallback is an empty
            // string, not null.
            m_SoundFile = ModuleManager.Instance.Context.User.PropertyService.Get<string>("SpeechNotify.SoundFile", "");
        }

        public string SoundFile
        {
            get { return m_SoundFile; }
        }
    }

    public class SpeechLinkageNotifyUIInfo : LinkageUIInfo
    {
        public override ILinkageNotifyEditor DefaultEditor
        {
            // Each read builds a new editor form, so callers get a fresh window every time.
            get { return new SpeechLinkageNotifyEditForm(); }
        }

        public override Image Image
        {
            get { return ResourceService.GetBitmap("TORTAVIA.NetView.AddIn.AlarmLinkage.NotifyCollection.SpeechNotify.Icon"); }
        }
    }

    /// <summary>
    /// 语音联动的编辑窗口：使用系统默认配置（按告警类型的声音），或者指定语音文件。
    /// </summary>
    public class SpeechLinkageNotifyEditForm : LinkageNotifyEditorForm<SpeechLinkageNotify>
    {
        private RadioButton m_Default = new RadioButton();
        private RadioButton m_UserDefine = new RadioButton();
        private TextBox m_SoundFile = new TextBox();
        private Button m_Browse = new Button();
        private CheckBox m_Elimination = new CheckBox();
        private Button m_Ok = new Button();
        private Button m_Cancel = new Button();

        public SpeechLinkageNotifyEditForm()
        {
            this.Text = SpeechLinkageString.PlaySound;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 170);

            m_Default.Text = "系统默认配置";
            m_Default.Location = new Point(10, 10);
            m_Default.Width = 300;
            m_UserDefine.Text = "用户自定义";
            m_UserDefine.Location = new Point(10, 40);
            m_UserDefine.Width = 300;
            // Only the user-defined button has a handler. Both radio buttons share this form as
            // container, so they are mutually exclusive, and checking the default button unchecks
            // this one and still raises its CheckedChanged.
            m_UserDefine.CheckedChanged += new EventHandler(UserDefine_CheckedChanged);
            m_SoundFile.Location = new Point(30, 70);
            m_SoundFile.Width = 280;
            m_Browse.Text = "...";
            m_Browse.Location = new Point(315, 69);
            m_Browse.Width = 75;
            m_Browse.Click += new EventHandler(Browse_Click);
            m_Elimination.Text = "告警清除时也播放";
            m_Elimination.Location = new Point(10, 100);
            m_Elimination.Width = 300;
            m_Ok.Text = "确定";
            m_Ok.Location = new Point(230, 135);
            m_Ok.Click += new EventHandler(Ok_Click);
            m_Cancel.Text = "取消";
            m_Cancel.Location = new Point(315, 135);
            m_Cancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_Default, m_UserDefine, m_SoundFile, m_Browse, m_Elimination, m_Ok, m_Cancel });
            this.AcceptButton = m_Ok;
            this.CancelButton = m_Cancel;
        }

        private void UserDefine_CheckedChanged(object sender, EventArgs e)
        {
            m_SoundFile.Enabled = m_UserDefine.Checked;
            m_Browse.Enabled = m_UserDefine.Checked;
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Two filter entries: WAV files first (the initial choice), then all files.
                dialog.Filter = "*.wav|*.wav|*.*|*.*";
                // The dialog is prefilled only when the text names an existing file, so an empty
                // or stale path opens at the dialog's default location.
                if (File.Exists(m_SoundFile.Text))
                {
                    dialog.FileName = m_SoundFile.Text;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_SoundFile.Text = dialog.FileName;
                }
            }
        }

        #region ILinkageNotifyEditor 成员

        public override void Init(ILinkageNotify bi)
        {
            // m_Notify is inherited from the base editor form. If bi is not a SpeechLinkageNotify,
            // the controls keep their defaults and Ok_Click changes nothing.
            m_Notify = bi as SpeechLinkageNotify;
            if (m_Notify == null)
            {
                return;
            }
            // If Mode is neither Default nor UserDefine, both buttons stay unchecked, and Ok_Click
            // will then store Default.
            m_Default.Checked = m_Notify.Mode == InfoMode.Default;
            m_UserDefine.Checked = m_Notify.Mode == InfoMode.UserDefine;
            m_SoundFile.Text = m_Notify.SoundFile;
            m_Elimination.Checked = m_Notify.IsNotifyAlarmElimination;
            // Called directly because assigning Checked the value it already has raises no event.
            // This syncs the enabled state of the file box and browse button with the loaded mode.
            UserDefine_CheckedChanged(this, EventArgs.Empty);
        }

        #endregion

        private void Ok_Click(object sender, EventArgs e)
        {
            if (m_Notify != null)
            {
                // With neither button checked, the result is Default.
                m_Notify.Mode = m_UserDefine.Checked ? InfoMode.UserDefine : InfoMode.Default;
                if (m_Notify.Mode == InfoMode.UserDefine)
                {
                    // In default mode SoundFile is not touched, so the notify keeps its earlier
                    // path if the user switches back later.
                    m_Notify.SoundFile = m_SoundFile.Text.Trim();
                }
                else
                {
                    // The shared default is reloaded from user properties before
                    // RefreshSpeechConfig runs on this notify.
                    SpeechDefaultInfo.Instance.Refresh();
                    m_Notify.RefreshSpeechConfig();
                }
                m_Notify.IsNotifyAlarmElimination = m_Elimination.Checked;
            }
            // Setting DialogResult closes the modal form with OK, even when m_Notify is null.
            this.DialogResult = DialogResult.OK;
        }
    }
}
