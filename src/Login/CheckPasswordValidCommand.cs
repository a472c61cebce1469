/*
 * Checks whether the current user's real password passes the password rules in PassWordService. If
 * it fails, the command shows the rules message and opens the change-password dialog over the
 * workbench window. Result then records whether that dialog was cancelled.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;


namespace Login
{
    public class CheckPasswordValidCommand : IAfterUserCreatedCommand
    {
        private bool m_Result = false;
        public bool Result
        {
            get { return m_Result; }
        }

        #region ICommand 成员

        public object Owner
        {
            get
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        public void Run()
        {
            if (!PassWordService.CheckPassword(ModuleManager.Instance.Context.User.RealPassword))
            {
                MessageService.ShowMessage(PassWordService.GetValidString(PassWordService.PasswordType));
                ChangePasswordForm fm = new ChangePasswordForm();
                if (fm.ShowDialog(WorkbenchSingleton.MainForm) == DialogResult.Cancel)
                {
                    // Result is true only in this case. A valid password and a completed password
                    // change both leave it false.
                    m_Result = true;
                    return;
                }
                else
                {
                    m_Result = false;
                    return;
                }
            }
            else
            {
                // Reset explicitly so a reused instance does not keep true from an earlier run.
                m_Result = false;
            }

        }

        public event System.EventHandler OwnerChanged;

        #endregion
    }
}
