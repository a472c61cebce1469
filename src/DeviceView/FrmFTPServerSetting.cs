/*
 * Dialog for the FTP picture server settings. It exposes address, port, user and password as
 * properties and checks the address and port when OK is clicked. It also stores the "don't show
 * again" choice in a static flag shared by all instances. OK raises OKCilck so the caller can read
 * the properties, and the dialog works both modally and modelessly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceView
{
    /// <summary>
    /// 图片服务器（FTP）设置窗口：地址、端口、用户名、密码
    /// </summary>
    public class FrmFTPServerSetting : Form
    {
        /// <summary>
        /// 没有FTP设置时是否再弹出本窗口（勾选“不再提示”后为false）
        /// </summary>
        public static bool IsShowAgain = true;

        private Label lblIP;
        private Label lblPort;
        private Label lblUser;
        private Label lblPwd;
        private TextBox txtIP;
        private TextBox txtPort;
        private TextBox txtUser;
        private TextBox txtPwd;
        private CheckBox chkNotShow;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// 点击确定时发生
        /// </summary>
        public event EventHandler OKCilck;

        public FrmFTPServerSetting()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblIP = new Label();
            this.lblPort = new Label();
            this.lblUser = new Label();
            this.lblPwd = new Label();
            this.txtIP = new TextBox();
            this.txtPort = new TextBox();
            this.txtUser = new TextBox();
            this.txtPwd = new TextBox();
            this.chkNotShow = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.lblIP.Location = new Point(12, 15);
            this.lblIP.Size = new Size(80, 20);
            this.lblIP.Text = "服务器地址：";
            this.lblPort.Location = new Point(12, 45);
            this.lblPort.Size = new Size(80, 20);
            this.lblPort.Text = "端口：";
            this.lblUser.Location = new Point(12, 75);
            this.lblUser.Size = new Size(80, 20);
            this.lblUser.Text = "用户名：";
            this.lblPwd.Location = new Point(12, 105);
            this.lblPwd.Size = new Size(80, 20);
            this.lblPwd.Text = "密码：";
            // 
            // text boxes
            // 
            this.txtIP.Location = new Point(95, 12);
            this.txtIP.Size = new Size(170, 21);
            this.txtIP.Name = "txtIP";
            this.txtPort.Location = new Point(95, 42);
            this.txtPort.Size = new Size(170, 21);
            this.txtPort.Name = "txtPort";
            this.txtPort.Text = "21";
            this.txtUser.Location = new Point(95, 72);
            this.txtUser.Size = new Size(170, 21);
            this.txtUser.Name = "txtUser";
            this.txtPwd.Location = new Point(95, 102);
            this.txtPwd.Size = new Size(170, 21);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.UseSystemPasswordChar = true;
            // 
            // chkNotShow
            // 
            this.chkNotShow.Location = new Point(15, 132);
            this.chkNotShow.Size = new Size(250, 20);
            this.chkNotShow.Text = "没有设置时不再提示";
            this.chkNotShow.Checked = !IsShowAgain;
            // 
            // buttons
            // 
            this.btnOK.Location = new Point(109, 162);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(190, 162);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            // 
            // FrmFTPServerSetting
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(280, 197);
            this.Controls.AddRange(new Control[] { this.lblIP, this.lblPort, this.lblUser, this.lblPwd, this.txtIP, this.txtPort,
                this.txtUser, this.txtPwd, this.chkNotShow, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "图片服务器设置";
            this.ResumeLayout(false);
        }

        public string IP
        {
            // The address and port are trimmed; the user name and password are returned exactly as
            // typed.
            get { return txtIP.Text.Trim(); }
            set { txtIP.Text = value; }
        }

        public string Port
        {
            get { return txtPort.Text.Trim(); }
            set { txtPort.Text = value; }
        }

        public string User
        {
            get { return txtUser.Text; }
            set { txtUser.Text = value; }
        }

        public string Pwd
        {
            get { return txtPwd.Text; }
            set { txtPwd.Text = value; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int port;
            System.Net.IPAddress address;
            // The address must parse as an IP literal, so host names are rejected. The port must
            // be 1 to 65535: for example, "21" is accepted, while "0", "70000" or "abc" are
            // rejected.
            if (!System.Net.IPAddress.TryParse(IP, out address) || !int.TryParse(Port, out port) || port <= 0 || port > 65535)
            {
                MessageBox.Show(this, "请输入正确的服务器地址和端口", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The flag changes only on a valid OK; Cancel leaves it as it was.
            IsShowAgain = !chkNotShow.Checked;
            // A modal dialog closes only after this handler returns, so OKCilck handlers can still
            // read the text boxes.
            this.DialogResult = DialogResult.OK;
            if (OKCilck != null)
            {
                OKCilck(this, EventArgs.Empty);
            }
            // 不是模式对话框时，确定后关闭（处理 OKCilck 的代码可能已经释放了窗口）
            if (!this.IsDisposed && !this.Modal)
            {
                this.Close();
            }
        }
    }
}
