/*
 * Lock screen: a borderless, 85%-opaque grey form laid over the main window, or over the whole
 * primary screen when there is no main window or it is minimised. A centred panel asks for the
 * logged-in user's password. Unlock encrypts the input and compares it with the stored PassWord.
 * On a match it sets m_Unlocked and closes; until then, closes started by the user are cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Controls
{
    /// <summary>
    /// 锁定窗口：半透明地盖住主窗口，只有输入当前登录用户的密码才能解锁关闭。
    /// </summary>
    public class TransparentForm : Form
    {
        private Panel panel;
        private Label lbMessage;
        private TextBox tbPassword;
        private Button btnUnlock;
        /// <summary>
        /// Set only after a correct password. OnFormClosing reads it to decide whether a user close
        /// may go ahead.
        /// </summary>
        private bool m_Unlocked;

        public TransparentForm()
        {
            this.panel = new Panel();
            this.lbMessage = new Label();
            this.tbPassword = new TextBox();
            this.btnUnlock = new Button();

            this.panel.Size = new Size(300, 110);
            this.panel.BackColor = Color.White;
            this.panel.BorderStyle = BorderStyle.FixedSingle;
            this.lbMessage.Location = new Point(12, 12);
            this.lbMessage.Size = new Size(276, 36);
            // The user name is read once, when the form is built.
            this.lbMessage.Text = "已锁定。请输入 " + ModuleManager.Instance.Context.User.Name + " 的密码解锁:";
            this.tbPassword.Location = new Point(12, 54);
            this.tbPassword.Width = 190;
            this.tbPassword.UseSystemPasswordChar = true;
            this.btnUnlock.Text = "解锁";
            this.btnUnlock.Location = new Point(210, 52);
            this.btnUnlock.Click += new EventHandler(btnUnlock_Click);
            this.panel.Controls.AddRange(new Control[] { this.lbMessage, this.tbPassword, this.btnUnlock });
            this.Controls.Add(this.panel);
            // Pressing Enter in the password box tries to unlock.
            this.AcceptButton = this.btnUnlock;

            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.BackColor = Color.DimGray;
            this.Opacity = 0.85;
            this.Icon = null;
            Form main = WorkbenchSingleton.MainForm;
            // The bounds are taken once. If the main window later moves or resizes, this form does
            // not follow it.
            this.Bounds = main != null && main.WindowState != FormWindowState.Minimized ? main.Bounds : Screen.PrimaryScreen.Bounds;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The panel is re-centred on every layout pass. For example, a 1280×800 client area
            // puts the 300×110 panel at (490, 345).
            this.panel.Location = new Point((this.ClientSize.Width - this.panel.Width) / 2, (this.ClientSize.Height - this.panel.Height) / 2);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set after the form is shown, so typing goes straight into the password box.
            this.tbPassword.Focus();
        }

        private void btnUnlock_Click(object sender, EventArgs e)
        {
            // Only the encrypted forms are compared: the input is run through
            // ModuleManager.Encrypt and checked against the stored PassWord.
            if (ModuleManager.Encrypt(this.tbPassword.Text) == ModuleManager.Instance.Context.User.PassWord)
            {
                this.m_Unlocked = true;
                this.Close();
            }
            else
            {
                // The wrong entry is selected so the next attempt replaces it. Focus is set again
                // after the warning box closes.
                this.tbPassword.SelectAll();
                MessageService.ShowWarning(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.PasswordDoNotMatch"));
                this.tbPassword.Focus();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // 用户只能用密码解锁；程序退出时不拦。
            if (!this.m_Unlocked && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
