/*
 * Three commands open the login form, MainForm, as a modal dialog over the workbench window, each
 * gated on the login state in ModuleManager.Instance.Context. Each static constructor registers
 * the Login resources before its type is first used, and a shared flag stops repeat registration.
 * LoginCommand shows the form only when nobody is logged in, and can prefill credentials from its
 * parameters. The two log-out-then-log-in commands first end the current session, hide the main
 * window while logging in, and close it if login is abandoned.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;

namespace Login
{
    public class LoginCommand : CatchedExceptionCommand
    {
        /// <summary>
        /// Runs once per type. Checking the flag means the first of the three command types to load
        /// registers the resources and the others skip it.
        /// </summary>
        static LoginCommand()
        {
            if (!ResourceRegister.IsResourceRegistered)
            {
                ResourceRegister.RegisterResource();
            }
        }
        
        protected override void InternalRun()
        {
            if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_NONE)
            {
                MainForm form = new MainForm();
                form.ShowDialog(WorkbenchSingleton.MainForm);
            }
        }
        public override void Run(IList<object> param)
        {
            if (ModuleManager.Instance.Context.LoginState == LoginState.LOGIN_NONE)
            {
                MainForm form = new MainForm();
                //是否外挂登陆
                if(param.Count>=2)
                {
                    // Needs two or more parameters: the first is the user name and the second the
                    // password, and any further ones are ignored. Non-string entries become null
                    // through "as string".
                    form.SetUserName(param[0] as string);
                    form.SetPassword(param[1] as string);
                    form.IsAutoExternal = true;
                }
                form.ShowDialog(WorkbenchSingleton.MainForm);
            }
        }
    }

    public class LoginOutStartCommand : CatchedExceptionCommand
    {
        static LoginOutStartCommand()
        {
            if (!ResourceRegister.IsResourceRegistered)
            {
                ResourceRegister.RegisterResource();
            }
        }
        protected override void InternalRun()
        {
            if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_SUCCESS)
            {
                LogoutCommand lo = new LogoutCommand();
                lo.Run();
            }

             // This is a separate check, not an else, so the form appears only if the logout above
             // left the state at none. A session still logged in skips it.
             if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_NONE)
            {
                MainForm form = new MainForm();
                // The workbench window stays hidden while the modal login form is open.
                WorkbenchSingleton.MainForm.Visible = false;
                form.ShowDialog(WorkbenchSingleton.MainForm);
                // Still none after the dialog closes means no login took place, so the
                // application's main window is closed.
                if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_NONE)
                {
                    WorkbenchSingleton.MainForm.Close();
                }
            }
        }
     }

     public class LoginOutNOAskCommand : CatchedExceptionCommand
     {
        static LoginOutNOAskCommand()
        {
            if (!ResourceRegister.IsResourceRegistered)
            {
                ResourceRegister.RegisterResource();
            }
        }

        protected override void InternalRun()
        {
            if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_SUCCESS)
            {
                // Differs from LoginOutStartCommand only here, calling
                // ModuleManager.Instance.Logout directly instead of running a LogoutCommand.
                ModuleManager.Instance.Logout();
            }

             if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_NONE)
            {
                MainForm form = new MainForm();
                WorkbenchSingleton.MainForm.Visible = false;
                form.ShowDialog(WorkbenchSingleton.MainForm);
                if(ModuleManager.Instance.Context.LoginState== LoginState.LOGIN_NONE)
                {
                    WorkbenchSingleton.MainForm.Close();
                }
            }
        }
     }
}
