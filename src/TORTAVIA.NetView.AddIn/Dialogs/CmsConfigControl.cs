/*
 * Builds the login-server settings page in code: a text box for the server address, a port spinner
 * limited to 1–65535 with 8000 preset, remember-password and auto-login check boxes, and an
 * interval spinner from 100 to 3600000 milliseconds that steps by 1000 and starts at 5000. The
 * input controls are public fields, so code outside reads and writes them directly. The only
 * behaviour inside is the link that keeps auto-login off unless remember-password is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn.Dialogs
{
    /// <summary>
    /// 登录服务器设置页：CMS 地址和端口、记住密码、自动登录、编码器状态检查间隔（毫秒）。
    /// 读写由 CmsConfigEditorPanel 完成。
    /// </summary>
    public class CmsConfigControl : UserControl
    {
        /// <summary>
        /// Public fields with no wrapper properties, so the editing code outside this control loads
        /// and stores values straight into the controls.
        /// </summary>
        public TextBox tbIP;
        public NumericUpDown nudPort;
        public CheckBox cbRememberPassWord;
        public CheckBox cbAutoLogin;
        public NumericUpDown nudInterval;

        public CmsConfigControl()
        {
            Label lbIP = new Label();
            Label lbPort = new Label();
            Label lbInterval = new Label();
            this.tbIP = new TextBox();
            this.nudPort = new NumericUpDown();
            this.cbRememberPassWord = new CheckBox();
            this.cbAutoLogin = new CheckBox();
            this.nudInterval = new NumericUpDown();

            lbIP.Text = "服务器地址:";
            lbIP.Location = new Point(12, 16);
            lbIP.Size = new Size(120, 20);
            this.tbIP.Location = new Point(136, 13);
            this.tbIP.Width = 160;
            lbPort.Text = "端口:";
            lbPort.Location = new Point(12, 48);
            lbPort.Size = new Size(120, 20);
            this.nudPort.Location = new Point(136, 45);
            this.nudPort.Minimum = 1;
            this.nudPort.Maximum = 65535;
            this.nudPort.Value = 8000;
            this.cbRememberPassWord.Text = "记住密码";
            this.cbRememberPassWord.Location = new Point(136, 76);
            this.cbRememberPassWord.AutoSize = true;
            // CheckedChanged also fires when Checked is changed from code, so loading a saved
            // remember-password value updates the auto-login box as well.
            this.cbRememberPassWord.CheckedChanged += new EventHandler(cbRememberPassWord_CheckedChanged);
            this.cbAutoLogin.Text = "自动登录";
            this.cbAutoLogin.Location = new Point(136, 102);
            this.cbAutoLogin.AutoSize = true;
            lbInterval.Text = "设备状态检查间隔(毫秒):";
            lbInterval.Location = new Point(12, 136);
            // This label is 32 pixels high rather than 20, which gives its longer text room for a
            // second line within the fixed label size.
            lbInterval.Size = new Size(120, 32);
            this.nudInterval.Location = new Point(136, 133);
            this.nudInterval.Minimum = 100;
            this.nudInterval.Maximum = 3600000;
            this.nudInterval.Increment = 1000;
            this.nudInterval.Value = 5000;
            this.Controls.AddRange(new Control[] { lbIP, this.tbIP, lbPort, this.nudPort, this.cbRememberPassWord, this.cbAutoLogin, lbInterval, this.nudInterval });
            this.Size = new Size(320, 180);
        }

        private void cbRememberPassWord_CheckedChanged(object sender, EventArgs e)
        {
            // 只有记住密码时才能自动登录。
            this.cbAutoLogin.Enabled = this.cbRememberPassWord.Checked;
            if (!this.cbRememberPassWord.Checked)
            {
                // The box is cleared as well as disabled, so a disabled auto-login box can never
                // be left checked.
                this.cbAutoLogin.Checked = false;
            }
        }
    }
}
