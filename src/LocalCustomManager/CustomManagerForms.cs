/*
 * Modal dialogs for editing a local user, resetting a password and choosing the password strength
 * rule. They share a base that stacks label/control rows from the top and adds OK and Cancel last.
 * OK closes a dialog only when the subclass's Check override returns true, so validation and
 * writing back into the edited object both happen inside Check. Combo boxes list enum values in
 * Enum.GetValues order, so a selected index maps straight back to its enum value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace LocalCustomManager
{
    /// <summary>
    /// 对话框的共同部分：按行排列的标签和输入控件，底部的确定、取消按钮。
    /// </summary>
    public class CustomDialogBase : Form
    {
        /// <summary>
        /// Y position of the next row; each AddRow advances it by 30. Rows must therefore be added
        /// before AddButtons, which places the buttons below the last row.
        /// </summary>
        int m_Top = 12;

        public CustomDialogBase()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(330, 100);
        }

        protected T AddRow<T>(string label, T control) where T : Control
        {
            Label l = new Label();
            l.Text = label;
            l.AutoSize = false;
            l.TextAlign = ContentAlignment.MiddleRight;
            l.SetBounds(10, m_Top, 100, 22);
            control.SetBounds(116, m_Top, 200, 22);
            this.Controls.Add(l);
            this.Controls.Add(control);
            m_Top += 30;
            return control;
        }

        protected TextBox AddPasswordRow(string label)
        {
            TextBox t = AddRow(label, new TextBox());
            t.UseSystemPasswordChar = true;
            return t;
        }

        /// <summary>
        /// 放上确定、取消按钮；确定时先调用 Check，通过后才关闭。
        /// </summary>
        protected void AddButtons()
        {
            Button ok = new Button();
            ok.Text = "确定";
            ok.SetBounds(150, m_Top + 6, 78, 26);
            // OK has no DialogResult of its own. It sets OK only after Check passes, so a failing
            // Check leaves the dialog open with the input intact.
            ok.Click += delegate
            {
                if (Check())
                {
                    this.DialogResult = DialogResult.OK;
                }
            };
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(238, m_Top + 6, 78, 26);
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            // The height follows the rows: with two rows m_Top is 72, the buttons sit at 78 and
            // the client area is 116 high.
            this.ClientSize = new Size(330, m_Top + 44);
        }

        protected virtual bool Check()
        {
            return true;
        }

        /// <summary>
        /// 两次输入的密码相同且满足密码强度要求。
        /// </summary>
        protected static bool CheckPassword(TextBox password, TextBox confirm)
        {
            // A mismatch is reported before strength, so only one warning appears at a time.
            if (password.Text != confirm.Text)
            {
                MessageService.ShowWarning("两次输入的密码不一致。");
                return false;
            }
            if (!PassWordService.CheckPassword(password.Text))
            {
                MessageService.ShowWarning(PassWordService.GetValidString(PassWordService.PasswordType));
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 新建或修改本地用户：名称、类型、所属服务器（地址为空时任何服务器都可用），新建时还有密码。
    /// </summary>
    public class LocalCustomForm : CustomDialogBase
    {
        /// <summary>
        /// The object being edited. Check writes the validated input back into it, so it changes
        /// only when OK succeeds.
        /// </summary>
        readonly LocalCustom m_Custom;
        readonly TextBox m_Name;
        readonly ComboBox m_Type;
        readonly TextBox m_IP;
        readonly NumericUpDown m_Port;
        readonly TextBox m_Password;
        readonly TextBox m_Confirm;

        public LocalCustomForm(LocalCustom custom, bool isNew)
        {
            m_Custom = custom;
            this.Text = isNew ? "新建本地用户" : "修改本地用户";
            m_Name = AddRow("用户名：", new TextBox());
            m_Name.Text = custom.Name;
            m_Type = AddRow("用户类型：", new ComboBox());
            m_Type.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (UserType t in Enum.GetValues(typeof(UserType)))
            {
                m_Type.Items.Add(LocalCustom.GetTypeName(t));
            }
            // Items were added in Enum.GetValues order, so the position of the current type in
            // that array is also its combo index.
            m_Type.SelectedIndex = Array.IndexOf(Enum.GetValues(typeof(UserType)), custom.UserType);
            m_IP = AddRow("服务器地址：", new TextBox());
            m_IP.Text = custom.ServerIP;
            m_Port = AddRow("端口：", new NumericUpDown());
            m_Port.Maximum = 65535;
            // Clamped because NumericUpDown rejects a Value outside its Minimum..Maximum range,
            // and the default Minimum is 0.
            m_Port.Value = Math.Max(0, Math.Min(65535, custom.ServerPort));
            // Password rows exist only when creating. When editing, m_Password stays null and
            // Password returns null.
            if (isNew)
            {
                m_Password = AddPasswordRow("密码：");
                m_Confirm = AddPasswordRow("确认密码：");
            }
            AddButtons();
        }

        public string Password
        {
            get { return m_Password == null ? null : m_Password.Text; }
        }

        protected override bool Check()
        {
            if (m_Name.Text.Trim().Length == 0)
            {
                MessageService.ShowWarning("请输入用户名。");
                return false;
            }
            // Skipped when editing, since no password rows were created.
            if (m_Password != null && !CheckPassword(m_Password, m_Confirm))
            {
                return false;
            }
            // Fields are written only after every check passes. The name is trimmed both for the
            // empty test and when stored.
            m_Custom.Name = m_Name.Text.Trim();
            m_Custom.UserType = (UserType)Enum.GetValues(typeof(UserType)).GetValue(m_Type.SelectedIndex);
            m_Custom.ServerIP = m_IP.Text.Trim();
            m_Custom.ServerPort = (int)m_Port.Value;
            return true;
        }
    }

    /// <summary>
    /// 为一个本地用户输入新密码。
    /// </summary>
    public class ResetPasswordForm : CustomDialogBase
    {
        readonly TextBox m_Password;
        readonly TextBox m_Confirm;

        public ResetPasswordForm(string userName)
        {
            this.Text = "重置密码：" + userName;
            m_Password = AddPasswordRow("新密码：");
            m_Confirm = AddPasswordRow("确认密码：");
            AddButtons();
        }

        public string Password
        {
            get { return m_Password.Text; }
        }

        protected override bool Check()
        {
            return CheckPassword(m_Password, m_Confirm);
        }
    }

    /// <summary>
    /// 选择密码强度要求。
    /// </summary>
    public class PassWordLevelForm : CustomDialogBase
    {
        readonly ComboBox m_Level;

        public PassWordLevelForm(PasswordType level)
        {
            this.Text = "密码强度要求";
            m_Level = AddRow("密码要求：", new ComboBox());
            m_Level.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (PasswordType t in Enum.GetValues(typeof(PasswordType)))
            {
                m_Level.Items.Add(PassWordService.GetValidString(t));
            }
            // Same mapping as the user type combo: an index in Enum.GetValues equals the combo
            // index.
            m_Level.SelectedIndex = Array.IndexOf(Enum.GetValues(typeof(PasswordType)), level);
            AddButtons();
        }

        public PasswordType Level
        {
            // Maps the selected combo index back through Enum.GetValues.
            get { return (PasswordType)Enum.GetValues(typeof(PasswordType)).GetValue(m_Level.SelectedIndex); }
        }
    }
}
