/*
 * Drives the login flow of the running program through ModuleManager and the main form's menus.
 * Each test first waits until the session is logged in, then acts, and in a finally block calls
 * Restore so the next test again starts logged in as App.User. Answer is the shared way to close a
 * modal message box that a step opens. The click that opens such a box runs a modal loop, so it is
 * queued with BeginInvoke while Answer polls for the box from the test thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using Xunit;

namespace NetView.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// True only in the Logined state; any other state, including one partway through a login,
        /// counts as not logged in.
        /// </summary>
        static bool LoggedIn()
        {
            return ModuleManager.Instance.Context.LoginState == LoginState.Logined;
        }

        /// <summary>Answers the message box that is (or is about to be) open.</summary>
        internal static void Answer(DialogResult answer)
        {
            Form box = null;
            // The box is matched by its type name, and only a visible one counts, so a box that is
            // already closing is passed over; the lambda keeps the found box for the steps below.
            Assert.True(App.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)) != null), "no message box");
            // Setting DialogResult on a form shown with ShowDialog closes it, so this hands the
            // answer back to the code that opened the box.
            App.Run(() => box.DialogResult = answer);
            Assert.True(App.WaitFor(() => !box.Visible), "the message box stays open");
        }

        /// <summary>Logs in again as the tests' user if a test left the program logged out or as another user.</summary>
        internal static void Restore()
        {
            // The result is ignored: this only gives a login or logout in progress time to settle
            // before the checks below read the state.
            App.WaitFor(() => LoggedIn() || ModuleManager.Instance.Context.LoginState == LoginState.Logout);
            App.Run(() =>
            {
                // A session of another user is ended first so that the login below runs for
                // App.User.
                if (LoggedIn() && ModuleManager.Instance.Context.User.Name != App.User) ModuleManager.Instance.Logout();
                // Both checks run in one App.Run, so the second sees the state left by the logout
                // just before it.
                if (!LoggedIn()) ModuleManager.Instance.Login(App.User, App.Password);
            });
        }

        [Fact]
        public void CommandLineLoginLoadsTheDeviceTree()
        {
            Assert.True(App.WaitFor(LoggedIn));
            Assert.True(App.Run(() => ModuleManager.Instance.RootOffice != null && ModuleManager.Instance.RootOffice.Items.Count > 0));
            // Logging in again while logged in is refused with LoginAgain, and the session goes on
            TORTAVIAException again = App.Run(() =>
            {
                // Returns null when Login does not throw; the caught exception is carried out of
                // App.Run for the assertion.
                try { ModuleManager.Instance.Login(App.User, App.Password); return null; }
                catch (TORTAVIAException ex) { return ex; }
            });
            Assert.Equal(TORTAVIAException.LoginAgain, again.ExceptionID);
            try
            {
                Assert.True(App.Run(() => LoggedIn() && ModuleManager.Instance.RootOffice != null));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void LogoutFromTheMenuThenLoginInTheDialogLoadsTheTreeAgain()
        {
            Assert.True(App.WaitFor(LoggedIn));
            try
            {
                // Queued with BeginInvoke rather than run with App.Run: the logout asks for
                // confirmation in a modal box, and Answer must find and close it while the click
                // is still waiting.
                App.MainForm.BeginInvoke((Action)(() => App.Menu("System", "Logout").PerformClick()));
                Answer(DialogResult.Yes);
                // After a logout the device tree is dropped, so RootOffice becomes null.
                Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logout && ModuleManager.Instance.RootOffice == null));

                Login.MainForm dialog = null;
                App.ClickAndHandle<Login.MainForm, bool>(App.Menu("System", "Login"), f =>
                {
                    dialog = f;
                    f.SetUserName(App.User);
                    f.SetPassword(App.Password);
                    f.AcceptButton.PerformClick();
                    return true;
                });
                // Either hidden or disposed counts as closed after an accepted login.
                Assert.True(App.WaitFor(() => dialog.IsDisposed || !dialog.Visible), "the login dialog stays open");
                Assert.True(App.Run(() => LoggedIn() && ModuleManager.Instance.RootOffice.Items.Count > 0));
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void WrongPasswordKeepsTheDialogOpenWithTheServerError()
        {
            Assert.True(App.WaitFor(LoggedIn));
            try
            {
                App.Run(() => ModuleManager.Instance.Logout());
                Login.MainForm dialog = null;
                App.ClickAndHandle<Login.MainForm, bool>(App.Menu("System", "Login"), f =>
                {
                    dialog = f;
                    f.SetUserName(App.User);
                    f.SetPassword("wrong");
                    // The accept click is queued on the dialog, so this handler returns before the
                    // modal error box of the failed login opens; Answer then closes that box.
                    f.BeginInvoke((Action)(() => f.AcceptButton.PerformClick()));
                    return true;
                });
                Answer(DialogResult.OK);
                // The server's error text is shown in one of the dialog's labels; the test polls
                // until it is set.
                Assert.True(App.WaitFor(() => dialog.Controls.OfType<Label>().Any(l => l.Text == "密码错误")), "no server error shown");
                Assert.True(App.Run(() => dialog.Visible && ModuleManager.Instance.Context.LoginState == LoginState.Logout));
                // Cancel closes the dialog without a login, and Restore then logs in again.
                App.Run(() => dialog.DialogResult = DialogResult.Cancel);
                Assert.True(App.WaitFor(() => !dialog.Visible));
            }
            finally
            {
                Restore();
            }
        }
    }
}
