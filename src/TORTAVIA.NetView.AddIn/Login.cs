/*
 * Login and logout commands built on ModuleManager's login state. They cover automatic login from
 * command-line arguments, a login dialog shown only while logged out, and a logout that honours
 * the pre-logout veto.
 */
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Controls;
using ICSharpCode.SharpDevelop.Util;
using ICSharpCode.SharpDevelop.Gui;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 自动登录
    /// </summary>
    public class AutoLoginCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // The first two requested-file arguments are taken as user name and password; with
            // fewer than two, no automatic login happens.
            string[] userInfo = CommandLineArgs.GetRequestedFileList();

            if (userInfo.Length > 1)
            {
                ModuleManager.Instance.Context.Port = PropertyService.Get<int>("Port", 8000);
                ModuleManager.Instance.Context.IP = PropertyService.Get<string>("IP", "127.0.0.1");

                ModuleManager.Instance.Login(userInfo[0], userInfo[1]);
            }
        }
    }

    
    public class LoginCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logout)
            {
                //登录窗体
                global::Login.MainForm form = new global::Login.MainForm();

                // Exceptions thrown while the dialog runs are discarded.
                try
                {
                    form.ShowDialog(); 
                }
                catch
                {
                }                
            }
        }
    }

    
    public class LogoutCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (ModuleManager.Instance.Context.LoginState == LoginState.Normal)
            {
                
                // Follows the same order as closing the main form: the pre-logout step can cancel,
                // and a prompt it already showed replaces the logout question.
                LogoutingEventArgs e = ModuleManager.Instance.DoPreLogout();
                if (e.Cancel)
                {
                    return;
                }

                if (e.BeenPopuped || MessageService.AskQuestion(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.IsLogout")))
                {
                    ModuleManager.Instance.Logout();
                }
            }
        }
    }
}
