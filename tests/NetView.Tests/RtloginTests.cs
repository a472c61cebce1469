/*
 * Drives the running client through its menus and dialogs to check the password rule when the
 * password is changed and at login, the lock screen, the settings dialog, the main window's
 * minimise request and which menus each login and role sees. Each test starts from
 * LoginTests.Restore and does its UI work through App.Run. Modal dialogs are opened with
 * BeginInvoke, so the test thread stays free to answer them through LoginTests.Answer or
 * App.Handle. Settings changed by a test (PasswordType, the dispatch delegate, the move effect,
 * the password itself) are put back in finally blocks, so later tests see the defaults.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Proxy;
using Xunit;

namespace NetView.Tests
{
    /// <summary>Password rules and change, main window extras, menus by role.</summary>
    public class RtloginTests
    {
        /// <summary>
        /// The principal is read afresh from the module context on each use, so it follows a logout
        /// and a new login.
        /// </summary>
        static Principal User
        {
            get { return ModuleManager.Instance.Context.User; }
        }

        /// <summary>
        /// Fills the form's text boxes in order: boxes placed directly on the form come first, then
        /// those inside its panels. The callers pass the old, new and confirm passwords in that
        /// order. The array is indexed without a bound check, so more texts than boxes throws
        /// IndexOutOfRangeException; with fewer texts the remaining boxes keep their text.
        /// </summary>
        static void Fill(Control form, params string[] texts)
        {
            TextBox[] boxes = form.Controls.OfType<TextBox>().Concat(form.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<TextBox>())).ToArray();
            for (int i = 0; i < texts.Length; i++) boxes[i].Text = texts[i];
        }

        /// <summary>
        /// With the Normal rule on, a letters-only new password is refused, and the dialog stays
        /// open with the stored password unchanged. A password of letters and digits closes the
        /// dialog and becomes the user's password.
        /// </summary>
        [Fact]
        public void ChangePasswordFromTheMenuKeepsToThePasswordRule()
        {
            LoginTests.Restore();
            // The rule is a global property. It is set before the dialog opens and reset to None
            // in finally, so other tests log in without it.
            PropertyService.Set("PasswordType", (int)PasswordType.Normal);
            try
            {
                ChangePasswordForm form = App.ClickAndHandle<ChangePasswordForm, ChangePasswordForm>(App.Menu("System", "ChangePassword"), f => f);
                // 只有字母：不合规则，对话框不关
                App.Run(() => { Fill(form, App.Password, "abcdef", "abcdef"); form.BeginInvoke((Action)(() => form.AcceptButton.PerformClick())); });
                // The refusal arrives as a message box. The click was queued with BeginInvoke, so
                // App.Run returns and this answer can close the box while the click handler waits
                // on it.
                LoginTests.Answer(DialogResult.OK);
                // The form still being visible and the old encrypted password still being stored
                // together show that the refusal left both the dialog and the account as they
                // were.
                Assert.True(App.Run(() => form.Visible && User.PassWord == ModuleManager.Encrypt(App.Password)));
                // No message box follows a valid password, so here the click runs directly inside
                // App.Run.
                App.Run(() => { Fill(form, App.Password, "abc123", "abc123"); form.AcceptButton.PerformClick(); });
                // WaitFor polls, because the dialog closes and the principal changes only after
                // the server accepts the new password.
                Assert.True(App.WaitFor(() => !form.Visible && User.PassWord == ModuleManager.Encrypt("abc123")));
            }
            finally
            {
                PropertyService.Set("PasswordType", (int)PasswordType.None);
                // 服务器已存新密码才接受改回（原密码不符时 50031 报错）
                App.Run(() => { if (User.PassWord != ModuleManager.Encrypt(App.Password)) User.ChangePassWord("abc123", App.Password); });
            }
        }

        /// <summary>
        /// Logging in with the Normal rule on is answered with a message box and then asks for a
        /// new password through ChangePasswordForm. Once abc123 is accepted, the login state
        /// reaches Logined and the principal holds the new password.
        /// </summary>
        [Fact]
        public void LoginWithAPasswordThatBreaksTheRuleAsksForANewOne()
        {
            LoginTests.Restore();
            // Logs out first, so the rule is checked on a fresh login.
            App.Run(() => ModuleManager.Instance.Logout());
            PropertyService.Set("PasswordType", (int)PasswordType.Normal);
            Exception error = null;
            try
            {
                // Login blocks on its dialogs, so it is queued on the main form's thread. Any
                // exception is caught into error, which the assert message below reports.
                App.MainForm.BeginInvoke((Action)(() =>
                {
                    try { ModuleManager.Instance.Login(App.User, App.Password); }
                    catch (Exception ex) { error = ex; }
                }));
                LoginTests.Answer(DialogResult.OK);
                // App.Handle waits for the change dialog and fills in the old, new and confirm
                // passwords. Its first action is empty because the login already opens the dialog.
                App.Handle<ChangePasswordForm, bool>(() => { }, f => { Fill(f, App.Password, "abc123", "abc123"); f.AcceptButton.PerformClick(); return true; });
                Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined), "login did not go on: " + error);
                Assert.Equal(ModuleManager.Encrypt("abc123"), User.PassWord);
            }
            finally
            {
                PropertyService.Set("PasswordType", (int)PasswordType.None);
                // The password is changed back only if the new one took hold; Restore then returns
                // to the standard logged-in state.
                App.Run(() => { if (User.PassWord == ModuleManager.Encrypt("abc123")) User.ChangePassWord("abc123", App.Password); });
                LoginTests.Restore();
            }
        }

        /// <summary>
        /// Locking is confirmed with Yes. The TransparentForm lock screen stays up after a wrong
        /// password and its message box, and closes once the user's own password is entered.
        /// </summary>
        [Fact]
        public void LockFromTheMenuUnlocksOnlyWithTheUsersPassword()
        {
            LoginTests.Restore();
            // Queued with BeginInvoke because the confirmation box is modal and must be answered
            // from this thread.
            App.MainForm.BeginInvoke((Action)(() => App.Menu("System", "Lock").PerformClick()));
            LoginTests.Answer(DialogResult.Yes);
            TransparentForm lockForm = App.Handle<TransparentForm, TransparentForm>(() => { }, f => f);
            // The click is queued again, so the error box it raises does not block App.Run.
            App.Run(() => { Fill(lockForm, "wrong"); lockForm.BeginInvoke((Action)(() => lockForm.AcceptButton.PerformClick())); });
            LoginTests.Answer(DialogResult.OK);
            Assert.True(App.Run(() => lockForm.Visible));
            App.Run(() => { Fill(lockForm, App.Password); lockForm.AcceptButton.PerformClick(); });
            Assert.True(App.WaitFor(() => !lockForm.Visible));
        }

        /// <summary>
        /// Ticks the show option on the 转发代理 page and the move-effect option on the workbench page,
        /// then saves with OK. It checks that the server's dispatch delegate for 1 reads "1", that
        /// the user property is stored and that the effect flag is on.
        /// </summary>
        [Fact]
        public void SettingsSaveTheDispatchDelegateAndWorkbenchMovePanels()
        {
            LoginTests.Restore();
            Form settings = null;
            App.MainForm.BeginInvoke((Action)(() => App.Menu("Tools", "Setting").PerformClick()));
            // The dialog is found by type name among the open forms. settings is assigned inside
            // the predicate, so the form that was found is kept.
            Assert.True(App.WaitFor(() => (settings = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SettingForm" && f.Visible)) != null), "no settings dialog");
            try
            {
                App.Run(() =>
                {
                    TreeView pages = settings.Controls.OfType<TreeView>().Single();
                    Func<string, Control> show = title =>
                    {
                        // Pages sit one level under the root nodes, and Single fails the test if a
                        // title is missing or repeated. Selecting a node puts its page into the
                        // dialog's only panel, and the page is that panel's first control.
                        pages.SelectedNode = pages.Nodes.Cast<TreeNode>().SelectMany(r => r.Nodes.Cast<TreeNode>()).Single(n => n.Text == title);
                        return settings.Controls.OfType<Panel>().Single().Controls[0];
                    };
                    Control dispatch = show("转发代理");
                    ((CheckBox)dispatch.Controls.Find("cbISShow", true)[0]).Checked = true;
                    ((CheckBox)show(ResourceService.GetString("Dialog.Options.TreeViewOptions.ISShowEffect")).Controls.Find("cbEffect", true)[0]).Checked = true;
                    settings.AcceptButton.PerformClick();
                });
                Assert.True(App.WaitFor(() => !settings.Visible));
                Assert.Equal("1", App.Run(() => DataService.Proxy.GetDispatchDelegate(1)));
                Assert.True(User.PropertyService.Get("DispatchDelegate_ISShow", false));
                Assert.True(WorkBenchEffectService.ShowMoveEffect);
            }
            finally
            {
                // Closes the dialog if saving failed, then resets the user property, the server
                // value, the stored property and the live effect flag, all on the UI thread.
                App.Run(() =>
                {
                    if (settings.Visible) settings.Close();
                    User.PropertyService.Set("DispatchDelegate_ISShow", false);
                    DataService.Proxy.SetDispatchDelegate(1, "0");
                    PropertyService.Set("ShowWorkBenchMove", false);
                    WorkBenchEffectService.ShowMoveEffect = false;
                });
            }
        }

        /// <summary>
        /// Logged in as the default user, the sub-platform and item-view menus show. After logout,
        /// View and Tools hide and Login is offered instead of ChangePassword. The operator user
        /// loses SetSubPlatformFunction but keeps Setting and ItemView. The watcher user sees
        /// TopoGraphic but not ItemView.
        /// </summary>
        [Fact]
        public void MenusFollowTheLoginAndTheUsersRole()
        {
            // A submenu item's Available is read while its parent's drop-down is open, and the
            // drop-down is hidden again afterwards. For a single id nothing is opened, but
            // HideDropDown still runs.
            Func<string[], bool> shown = ids => App.Run(() =>
            {
                if (ids.Length > 1) App.Menu(ids[0]).ShowDropDown();
                bool available = App.Menu(ids).Available;
                App.Menu(ids[0]).HideDropDown();
                return available;
            });
            try
            {
                LoginTests.Restore();
                Assert.True(App.WaitFor(() => App.Menu("View").Available));
                Assert.True(shown(new[] { "Tools", "SetSubPlatformFunction" }) && shown(new[] { "View", "ItemView" }));

                App.Run(() => ModuleManager.Instance.Logout());
                Assert.True(App.WaitFor(() => !App.Menu("View").Available && !App.Menu("Tools").Available));
                Assert.False(shown(new[] { "System", "ChangePassword" }));
                Assert.True(shown(new[] { "System", "Login" }));

                App.Run(() => ModuleManager.Instance.Login("operator", App.Password));
                Assert.True(App.WaitFor(() => App.Menu("Tools").Available));
                Assert.False(shown(new[] { "Tools", "SetSubPlatformFunction" }));
                Assert.True(shown(new[] { "Tools", "Setting" }) && shown(new[] { "View", "ItemView" }));

                App.Run(() => ModuleManager.Instance.Logout());
                App.Run(() => ModuleManager.Instance.Login("watcher", App.Password));
                Assert.False(shown(new[] { "View", "ItemView" }));
                Assert.True(shown(new[] { "View", "TopoGraphic" }));
            }
            finally
            {
                // Restores the standard login, whichever user the test ended on.
                LoginTests.Restore();
            }
        }
            /// <summary>
            /// Xlib entry points used to watch the root window for the minimise request; each binds
            /// to libX11 on its first call.
            /// </summary>
            [DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")] static extern int XSelectInput(IntPtr display, IntPtr window, IntPtr mask);
        [DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")] static extern int XPending(IntPtr display);
        [DllImport("libX11")] static extern int XNextEvent(IntPtr display, IntPtr xevent);
        [DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// 最小化/还原 sets the main window's WindowState; minimising is a request to the window manager
        /// (WM_CHANGE_STATE, IconicState, sent to the root window), which the test watches, as there may be no window manager.
        /// </summary>
        [Fact]
        public void MinimiseFromTheMenuAsksToIconifyTheMainWindow()
        {
            LoginTests.Restore();
            Form main = App.MainForm;
            // the frame window of Mono's X11 driver, which the request names
            object hwnd = App.Run(() => Type.GetType("System.Windows.Forms.Hwnd, System.Windows.Forms").GetMethod("ObjectFromHandle").Invoke(null, new object[] { main.Handle }));
            // The internal Hwnd object is reached by reflection. Its WholeWindow is the X window
            // id that incoming events are compared against.
            IntPtr frame = (IntPtr)hwnd.GetType().GetProperty("WholeWindow").GetValue(hwnd);
            // A separate display connection is opened, so events reach this test rather than the
            // form's own queue. The buffer is 24 eight-byte words, the size of one XEvent that
            // XNextEvent writes.
            IntPtr display = XOpenDisplay(IntPtr.Zero), xevent = Marshal.AllocHGlobal(24 * 8);
            try
            {
                // A WM_CHANGE_STATE client message is sent to the root window with substructure
                // masks, so selecting this mask on the root lets the test receive it.
                XSelectInput(display, XDefaultRootWindow(display), (IntPtr)(1 << 19)); // SubstructureNotifyMask
                IntPtr changeState = XInternAtom(display, "WM_CHANGE_STATE", false);
                // XPending flushes the connection, so the selection is in force before the menu
                // click.
                XPending(display);
                App.Run(() => App.Menu("System", "ToggleMainForm").PerformClick());
                bool iconify = false;
                // Polls for up to five seconds, sleeping 50 ms between drains of the event queue.
                for (DateTime end = DateTime.Now.AddSeconds(5); !iconify && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                {
                    while (!iconify && XPending(display) > 0)
                    {
                        // Each event counts only if it is a client message for the frame window
                        // with the WM_CHANGE_STATE type and a first data word of 3 (IconicState);
                        // all other events are skipped.
                        XNextEvent(display, xevent);
                        // XClientMessageEvent: type, ..., window at 32, message_type at 40, data.l[0] at 56
                        iconify = Marshal.ReadInt32(xevent) == 33 && Marshal.ReadIntPtr(xevent, 32) == frame
                            && Marshal.ReadIntPtr(xevent, 40) == changeState && Marshal.ReadInt64(xevent, 56) == 3;
                    }
                }
                Assert.True(iconify, "no iconify request");
            }
            finally
            {
                // Closes the display and then frees the buffer; both run even when the assert
                // fails.
                XCloseDisplay(display);
                Marshal.FreeHGlobal(xevent);
                // with a window manager the window is minimised now: the same menu item restores it
                if (App.Run(() => main.WindowState) == FormWindowState.Minimized) App.Run(() => App.Menu("System", "ToggleMainForm").PerformClick());
            }
            // Whether or not a window manager minimised it, the window must end up not minimised.
            Assert.True(App.WaitFor(() => main.WindowState != FormWindowState.Minimized));
        }
    }
}
