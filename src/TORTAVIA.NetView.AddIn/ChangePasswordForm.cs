/*
 * Changes the logged-in user's password, either as a modal dialog or embedded as a settings page
 * after HideButtons. Save runs its checks in a fixed order: blank embedded page, logged-in user,
 * old password, matching new entries, password policy, then the actual change. Each failed check
 * warns, focuses the offending box where there is one, and returns false. The OK button calls Save
 * and closes only on success.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 修改当前登录用户的密码：原密码、新密码和确认，新密码须满足 PassWordService 的要求。
    /// 也可作为设置页嵌入（HideButtons 后由 Save 保存）。
    /// </summary>
    public class ChangePasswordForm : Form
    {
        private Label lbOld;
        private Label lbNew;
        private Label lbConfirm;
        private TextBox tbOld;
        private TextBox tbNew;
        private TextBox tbConfirm;
        private Button btnOK;
        private Button btnCancel;

        public ChangePasswordForm()
        {
            this.lbOld = new Label();
            this.lbNew = new Label();
            this.lbConfirm = new Label();
            this.tbOld = new TextBox();
            this.tbNew = new TextBox();
            this.tbConfirm = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lbOld.Text = "原密码:";
            this.lbNew.Text = "新密码:";
            this.lbConfirm.Text = "确认新密码:";
            Label[] labels = new Label[] { this.lbOld, this.lbNew, this.lbConfirm };
            TextBox[] boxes = new TextBox[] { this.tbOld, this.tbNew, this.tbConfirm };
            // Rows are 32 px apart. Labels sit at y 18, 50 and 82, and boxes start 3 px higher at
            // 15, 47 and 79 so their text lines up.
            for (int i = 0; i < 3; i++)
            {
                labels[i].Location = new Point(12, 18 + i * 32);
                labels[i].Size = new Size(90, 20);
                boxes[i].Location = new Point(104, 15 + i * 32);
                boxes[i].Width = 170;
                boxes[i].UseSystemPasswordChar = true;
                this.Controls.Add(labels[i]);
                this.Controls.Add(boxes[i]);
            }
            this.btnOK.Text = "确定";
            this.btnOK.Location = new Point(118, 116);
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(199, 116);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(290, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ChangePassWord");
        }

        /// <summary>
        /// 嵌入设置页时隐藏确定和取消按钮。
        /// </summary>
        public void HideButtons()
        {
            this.btnOK.Visible = false;
            this.btnCancel.Visible = false;
        }

        /// <summary>
        /// 检查输入并修改密码，成功返回 true；失败时说明原因并返回 false。
        /// 三栏都为空时（设置页中没有填写）不修改，返回 true。
        /// </summary>
        public bool Save()
        {
            // A hidden OK button marks embedded use. In dialog mode, blank fields still go through
            // the checks and fail the old-password comparison unless the stored value matches an
            // empty entry.
            if (!this.btnOK.Visible && this.tbOld.Text.Length == 0 && this.tbNew.Text.Length == 0 && this.tbConfirm.Text.Length == 0)
            {
                return true;
            }
            Principal user = ModuleManager.Instance.Context.User;
            if (user == null || !user.Identity.IsAuthenticated)
            {
                MessageService.ShowWarning(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.LoginToChangePassword"));
                return false;
            }
            // The old password is checked by encrypting the typed text with ModuleManager.Encrypt
            // and comparing it to the user's stored PassWord.
            if (ModuleManager.Encrypt(this.tbOld.Text) != user.PassWord)
            {
                MessageService.ShowWarning(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ExceptionString.PasswordDoNotMatch"));
                this.tbOld.Focus();
                return false;
            }
            // The mismatch check runs before the policy check, so a typo in the confirmation is
            // reported first.
            if (this.tbNew.Text != this.tbConfirm.Text)
            {
                MessageService.ShowWarning("两次输入的新密码不一致。");
                this.tbConfirm.Focus();
                return false;
            }
            if (!PassWordService.CheckPassword(this.tbNew.Text))
            {
                MessageService.ShowWarning(PassWordService.GetValidString(PassWordService.PasswordType));
                this.tbNew.Focus();
                return false;
            }
            try
            {
                // A local login returns ChangeLocalPassWorld's own result. The remote change has
                // no result and counts as success unless it throws.
                if (ModuleManager.Instance.IsLocalLogin)
                {
                    return user.ChangeLocalPassWorld(this.tbOld.Text, this.tbNew.Text);
                }
                user.ChangePassWord(this.tbOld.Text, this.tbNew.Text);
                return true;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
                return false;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.Save())
            {
                // The boxes are cleared on success, so a reused dialog does not keep the
                // passwords.
                this.tbOld.Text = this.tbNew.Text = this.tbConfirm.Text = string.Empty;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
