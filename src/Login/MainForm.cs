/*
 * Runs the login dialog. The server address and port are restored from PropertyService. DoLogin,
 * reached from the button or automatically from OnShown, stores them back and calls either the
 * server login or the local login on ModuleManager.Instance. While a login runs, m_Logining blocks
 * re-entry and user closing, the inputs are disabled, and the module loading events drive the
 * progress bar and status text through Instance_Loading. Success closes the dialog with OK and
 * shows the workbench window if it is hidden. A restart exception aborts the dialog and then
 * closes the workbench, and other failures leave the dialog open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;

namespace Login
{
    /// <summary>
    /// 登录对话框：服务器地址和端口、用户名、密码。登录时显示加载进度；成功后以 OK 关闭并显示主窗口，
    /// 失败时显示原因并留在对话框中。IsAutoExternal 为 true 时（外挂登录）显示后用预设的用户名和密码自动登录。
    /// </summary>
    public class MainForm : Form
    {
        private Label lbIP;
        private Label lbPort;
        private Label lbUser;
        private Label lbPassword;
        private TextBox tbIP;
        private NumericUpDown nudPort;
        private TextBox tbUser;
        private TextBox tbPassword;
        private Button btnLogin;
        private Button btnCancel;
        private ProgressBar progressBar;
        private Label lbStatus;
        private CheckBox cbLocal;
        private bool m_IsAutoExternal;
        /// <summary>
        /// True only while DoLogin is running a login; read by DoLogin to ignore a second start and
        /// by OnFormClosing to block closing.
        /// </summary>
        private bool m_Logining;

        public MainForm()
        {
            this.InitializeComponent();
            this.tbIP.Text = PropertyService.Get("IP", "127.0.0.1");
            // The stored port is clamped to the spinner's 1..65535 range, because NumericUpDown
            // throws on a value outside Minimum and Maximum; for example, a saved 0 becomes 1.
            this.nudPort.Value = Math.Max(this.nudPort.Minimum, Math.Min(this.nudPort.Maximum, PropertyService.Get("Port", 8000)));
        }

        /// <summary>
        /// 为 true 时对话框显示后自动登录。
        /// </summary>
        public bool IsAutoExternal
        {
            get { return this.m_IsAutoExternal; }
            set { this.m_IsAutoExternal = value; }
        }

        public void SetUserName(string userName)
        {
            this.tbUser.Text = userName ?? string.Empty;
        }

        public void SetPassword(string password)
        {
            this.tbPassword.Text = password ?? string.Empty;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting from OnShown means the dialog is already visible while the automatic login
            // runs and reports progress.
            if (this.m_IsAutoExternal)
            {
                this.DoLogin();
            }
            else if (this.tbUser.Text.Length > 0)
            {
                this.tbPassword.Focus();
            }
            else
            {
                this.tbUser.Focus();
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            this.DoLogin();
        }

        private void DoLogin()
        {
            // Application.DoEvents below can process queued input while a login is running, so a
            // second call returns here.
            if (this.m_Logining)
            {
                return;
            }
            if (this.tbUser.Text.Trim().Length == 0)
            {
                MessageService.ShowWarning("请输入用户名。");
                this.tbUser.Focus();
                return;
            }
            this.m_Logining = true;
            this.SetInputEnabled(false);
            // One handler serves all three loading events; they are removed in finally, so the
            // subscriptions never outlive this attempt.
            ModuleManager.Instance.Loading += new EventHandler<LoadEventArgs>(Instance_Loading);
            ModuleManager.Instance.LoadPercent += new EventHandler<LoadEventArgs>(Instance_Loading);
            ModuleManager.Instance.Loaded += new EventHandler<LoadEventArgs>(Instance_Loading);
            try
            {
                ModuleManager.Instance.Context.IP = this.tbIP.Text.Trim();
                ModuleManager.Instance.Context.Port = (int)this.nudPort.Value;
                // Address and port are saved before logging in, so they persist even when the
                // login fails.
                PropertyService.Set("IP", ModuleManager.Instance.Context.IP);
                PropertyService.Set("Port", ModuleManager.Instance.Context.Port);
                this.lbStatus.Text = "正在登录...";
                // Lets the status text repaint before the blocking login call starts.
                Application.DoEvents();
                if (this.cbLocal.Checked)
                {
                    // 本地（离线）登录：只验证本地数据库中的用户，不连接中心服务器
                    ModuleManager.Instance.LoginLocal(ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, this.tbUser.Text.Trim(), this.tbPassword.Text);
                }
                else
                {
                    ModuleManager.Instance.Login(this.tbUser.Text.Trim(), this.tbPassword.Text);
                }
                // A login call that returns without throwing can still leave the state short of
                // Logined, which is reported below as a plain failure.
                if (ModuleManager.Instance.Context.LoginState == LoginState.Logined)
                {
                    // 登录已完成，关闭时不再拦截（OnFormClosing）。
                    this.m_Logining = false;
                    this.DialogResult = DialogResult.OK;
                    if (WorkbenchSingleton.MainForm != null && !WorkbenchSingleton.MainForm.Visible && WorkbenchSingleton.MainForm.IsHandleCreated)
                    {
                        WorkbenchSingleton.MainForm.Visible = true;
                    }
                    this.Close();
                    return;
                }
                this.lbStatus.Text = "登录失败。";
            }
            catch (TORTAVIANeedRestartException ex)
            {
                MessageService.ShowMessage(ex.Message);
                // 对话框的模态循环结束后再关闭主窗口，程序随之退出并保存设置。
                this.m_Logining = false;
                // Abort distinguishes this close from the Cancel result set by the cancel button.
                this.DialogResult = DialogResult.Abort;
                this.Close();
                WorkbenchSingleton.MainForm.BeginInvoke((MethodInvoker)delegate { WorkbenchSingleton.MainForm.Close(); });
                return;
            }
            catch (TORTAVIAException ex)
            {
                this.lbStatus.Text = ex.Message;
                // LoginAgain is shown as a warning and every other error code as an error; the
                // status label shows the message in both cases.
                if (ex.ExceptionID == TORTAVIAException.LoginAgain)
                {
                    MessageService.ShowWarning(ex.Message);
                }
                else
                {
                    MessageService.ShowError(ex.Message);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                this.lbStatus.Text = ex.Message;
                MessageService.ShowError(ex.Message);
            }
            finally
            {
                // The new delegates wrap the same method and target, so they compare equal to the
                // ones added and the subscriptions are removed.
                ModuleManager.Instance.Loading -= new EventHandler<LoadEventArgs>(Instance_Loading);
                ModuleManager.Instance.LoadPercent -= new EventHandler<LoadEventArgs>(Instance_Loading);
                ModuleManager.Instance.Loaded -= new EventHandler<LoadEventArgs>(Instance_Loading);
                this.m_Logining = false;
                // Controls are touched only while the form is not disposed, since Close may
                // already have disposed it.
                if (!this.IsDisposed)
                {
                    this.SetInputEnabled(true);
                    this.progressBar.Value = 0;
                }
            }
            // 外挂登录失败后由用户重试。
            this.m_IsAutoExternal = false;
            // The success and restart paths return early, so only a failed attempt reaches this
            // point and selects the password for retyping.
            this.tbPassword.SelectAll();
            this.tbPassword.Focus();
        }

        private void Instance_Loading(object sender, LoadEventArgs e)
        {
            // Loading events may arrive on another thread, so the handler reposts itself to the UI
            // thread and returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<LoadEventArgs>(Instance_Loading), sender, e);
                return;
            }
            // The form may have been closed and disposed by the time a posted call runs.
            if (this.IsDisposed)
            {
                return;
            }
            // Percent is clamped to the bar's 0..100 range; for example, 120 shows as 100 and -5
            // as 0.
            this.progressBar.Value = Math.Max(0, Math.Min(100, e.Percent));
            if (!string.IsNullOrEmpty(e.Description))
            {
                this.lbStatus.Text = e.Description;
            }
        }

        private void SetInputEnabled(bool enabled)
        {
            this.tbIP.Enabled = enabled;
            this.nudPort.Enabled = enabled;
            this.tbUser.Enabled = enabled;
            this.tbPassword.Enabled = enabled;
            this.btnLogin.Enabled = enabled;
            // Cancel is disabled too, which together with OnFormClosing keeps the user from
            // leaving the dialog mid-login.
            this.btnCancel.Enabled = enabled;
            this.cbLocal.Enabled = enabled;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // 登录过程中不能关闭。
            if (this.m_Logining && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.lbIP = new Label();
            this.lbPort = new Label();
            this.lbUser = new Label();
            this.lbPassword = new Label();
            this.tbIP = new TextBox();
            this.nudPort = new NumericUpDown();
            this.tbUser = new TextBox();
            this.tbPassword = new TextBox();
            this.btnLogin = new Button();
            this.btnCancel = new Button();
            this.progressBar = new ProgressBar();
            this.lbStatus = new Label();
            this.cbLocal = new CheckBox();
            this.SuspendLayout();
            Label[] labels = new Label[] { this.lbIP, this.lbPort, this.lbUser, this.lbPassword };
            string[] texts = new string[] { "服务器:", "端口:", "用户名:", "密码:" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Text = texts[i];
                labels[i].Location = new Point(16, 19 + i * 32);
                labels[i].Size = new Size(70, 20);
                this.Controls.Add(labels[i]);
            }
            this.tbIP.Location = new Point(90, 16);
            this.tbIP.Width = 190;
            this.nudPort.Location = new Point(90, 48);
            this.nudPort.Width = 90;
            this.nudPort.Minimum = 1;
            this.nudPort.Maximum = 65535;
            this.tbUser.Location = new Point(90, 80);
            this.tbUser.Width = 190;
            this.tbPassword.Location = new Point(90, 112);
            this.tbPassword.Width = 190;
            this.tbPassword.UseSystemPasswordChar = true;
            this.progressBar.Location = new Point(16, 146);
            this.progressBar.Size = new Size(264, 10);
            this.lbStatus.Location = new Point(16, 160);
            this.lbStatus.Size = new Size(264, 32);
            this.cbLocal.Text = "本地登录";
            this.cbLocal.Name = "cbLocal";
            this.cbLocal.Location = new Point(16, 198);
            this.cbLocal.Size = new Size(100, 20);
            this.btnLogin.Text = "登录";
            this.btnLogin.Location = new Point(124, 196);
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 196);
            this.Controls.AddRange(new Control[] { this.tbIP, this.nudPort, this.tbUser, this.tbPassword, this.progressBar, this.lbStatus, this.cbLocal, this.btnLogin, this.btnCancel });
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(296, 232);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.Name = "MainForm";
            this.ResumeLayout(false);
        }
    }
}
