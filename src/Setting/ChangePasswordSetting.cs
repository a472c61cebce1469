/*
 * Embeds the change-password form as a settings page. InitControl builds the form once. Each read
 * of Control turns it into a borderless, docked, white child with HideButtons called, and
 * SetInformation returns the result of the form's Save. InitControl must run first, since the form
 * field is only assigned there.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace Setting
{
    class ChangePasswordSetting : ISetting
    {
        private ChangePasswordForm f_ChangePassword;
        #region ISetting 成员

        public Control Control
        {
            get
            {
                // A Form is top-level by default, and WinForms will not add a top-level form to
                // another control, so this flag is cleared before the form is handed out as a
                // child.
                f_ChangePassword.TopLevel = false;
                f_ChangePassword.Visible = true;
                f_ChangePassword.HideButtons();
                f_ChangePassword.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                f_ChangePassword.Dock = System.Windows.Forms.DockStyle.Fill;
                f_ChangePassword.BackColor = System.Drawing.Color.White;
                return f_ChangePassword;
            }
        }
        private bool m_Inited = false;
        public bool InitControl()
        {
            if (!m_Inited)
            {
                f_ChangePassword = new ChangePasswordForm();
                m_Inited = true;
            }
            return m_Inited;
        }

        public string Title
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.ChangePassWord"); }
        }

        public bool SetInformation()
        {
            // Whatever Save returns is what the host gets back from this page.
            return f_ChangePassword.Save();
        }

        public bool Inited
        {
            get { return m_Inited; }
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

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
