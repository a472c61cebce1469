/*
 * Checks the client's offline mode by driving its forms: it downloads central devices into the
 * local database, logs in against local users, adds, edits and deletes local encoders and cameras
 * through the device tree's context menu, and hits the encoder-count limit. Dialog is the base
 * helper: it posts a click that opens a modal form and runs a step on that form. Login,
 * AddLocalUser and Edit are built on Dialog, and TreeMenu clicks context-menu items by id.
 * EnterLocal has to download before it creates the local admin and logs in with it. Every test
 * returns to the central admin session in a finally block, and tests that write rows under a
 * random name delete them afterwards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// Local (offline) mode: local users (Tools / 本地用户管理), local devices in the device pad's context menu, kept in
    /// the local SQLite database (re-read by logging out and in again), and the encoder-count limit.
    /// </summary>
    public class LocalTests
    {
        /// <summary>Runs the step on the modal form of type T that the action opens, and waits until it closes.</summary>
        static void Dialog<T>(Action open, Action<T> step) where T : Form
        {
            // BeginInvoke returns at once, so a ShowDialog inside the open action blocks only the
            // main form's thread while this thread polls for the form.
            App.MainForm.BeginInvoke(open);
            T f = null;
            // Only a visible form of type T counts, so a hidden instance of the same type left
            // from an earlier run is skipped; f keeps the form that was found.
            Assert.True(App.WaitFor(() => (f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible)) != null), "no " + typeof(T).Name);
            App.Run(() => step(f));
            // A form shown with ShowDialog is hidden rather than disposed when it closes, so
            // Visible turning false marks the end of the dialog.
            Assert.True(App.WaitFor(() => !f.Visible), "the dialog stays open: " + f.Text);
        }

        /// <summary>
        /// Throws if the form has no button captioned 确定.
        /// </summary>
        static void Ok(Form f)
        {
            f.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
        }

        /// <summary>Logs out and logs in through the login dialog (System / Login), locally or at the centre.</summary>
        static void Login(string user, bool local)
        {
            // Logging out first lets the same helper switch between central and local sessions;
            // the logout is skipped when no one is logged in.
            App.Run(() => { if (ModuleManager.Instance.Context.LoginState == LoginState.Logined) ModuleManager.Instance.Logout(); });
            Dialog<Login.MainForm>(() => App.Menu("System", "Login").PerformClick(), f =>
            {
                // The text boxes are taken by their order in Controls: index 1 is the user name
                // and index 2 the password, so reordering the form's controls would break this.
                TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                boxes[1].Text = user;
                boxes[2].Text = App.Password;
                // The login form's single check box picks a local login; Single throws if the form
                // gains a second one.
                f.Controls.OfType<CheckBox>().Single().Checked = local;
                f.Controls.OfType<Button>().First(b => b.Text == "登录").PerformClick();
            });
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            // IsLocalLogin must match the requested mode, which proves the check box was honoured.
            Assert.Equal(local, ModuleManager.Instance.IsLocalLogin);
        }

        /// <summary>Back at the centre as admin, with no dialog left open, as the other tests expect.</summary>
        static void Central()
        {
            // ToArray copies the list first, because closing a form changes Application.OpenForms
            // while it is being enumerated.
            App.Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != App.MainForm).ToArray()) f.Close(); });
            Login(App.User, false);
        }

        /// <summary>Creates a local user in Tools / 本地用户管理 (type: index in the dialog's list, 0 管理员, -1 the default 普通用户) unless one of that name exists.</summary>
        static void AddLocalUser(string name, int type)
        {
            App.Run(() => App.Menu("Tools", "LocalCustomManager").PerformClick());
            ListView list = App.Run(() => LocalCustomManager.CustomManagerView.Instance.Controls.OfType<ListView>().Single());
            // Returns early when a user of that name is already listed, because EnterLocal runs in
            // several tests and would otherwise add the same user twice.
            if (App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == name))) return;
            ToolStrip bar = App.Run(() => LocalCustomManager.CustomManagerView.Instance.Controls.OfType<ToolStrip>().Single());
            Dialog<LocalCustomManager.LocalCustomForm>(() => bar.Items["Add"].PerformClick(), f =>
            {
                TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = name;
                // Boxes 2 and 3 are the password and its confirmation, and both get the same text.
                boxes[2].Text = boxes[3].Text = App.Password;
                // A negative type leaves the combo box on its default entry.
                if (type >= 0) f.Controls.OfType<ComboBox>().Single().SelectedIndex = type;
                Ok(f);
            });
            // The list is checked again after the dialog closes, so the new user must appear in
            // the manager's view.
            Assert.True(App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == name)));
        }

        static TreeView Tree
        {
            get { return TORTAVIA.NetView.AddIn.DeviceExplorerPad.Instance.TreeView; }
        }

        static TreeNode Node(Func<object, bool> tag)
        {
            // Searches the whole tree depth-first and returns null when no node's Tag satisfies
            // the predicate.
            return App.Run(() => Descendants(Tree.Nodes).FirstOrDefault(n => tag(n.Tag)));
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Descendants(TreeNodeCollection nodes)
        {
            // Flattens the tree in pre-order: each node comes before its children, followed by its
            // following siblings.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
        }

        /// <summary>Selects the node and clicks an item of the device tree's context menu (conditions evaluated as when it opens).</summary>
        static void TreeMenu(TreeNode node, string id)
        {
            App.Run(() =>
            {
                Tree.SelectedNode = node;
                // Evaluates the menu's conditions for the node just selected, as opening the menu
                // would, so that Available reflects that node.
                ICSharpCode.Core.MenuService.UpdateStatus(Tree.ContextMenuStrip.Items);
                // Find searches nested items too; Single throws unless exactly one available item
                // has the id.
                Tree.ContextMenuStrip.Items.Find(id, true).Single(i => i.Available).PerformClick();
            });
        }

        /// <summary>
        /// Downloads the centre's devices and models (下载到本地 in the device pad's context menu), makes the local
        /// administrator (admin, same name as the central user, so it shares the download) and logs in with it offline.
        /// </summary>
        static void EnterLocal()
        {
            TreeMenu(App.Run(() => Tree.Nodes[0]), "DownLoad");
            AddLocalUser(App.User, 0);
            Login(App.User, true);
        }

        [Fact]
        public void LocalAdministratorLogsInOfflineWithTheDevicesDownloadedFromTheCentre()
        {
            // The camera names are read while still logged in at the centre, so they can be
            // compared with the local copy later.
            string[] central = App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<CameraDevice>().Select(c => c.Name).ToArray());
            try
            {
                EnterLocal();
                Assert.Null(TORTAVIA.NetView.Proxy.DllImport.CmsServer.LoggedInUser); // no session at the CMS stand-in
                CameraDevice[] local = App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<CameraDevice>().ToArray());
                // After the offline login every camera is a LocalCamera, so none of them come from
                // the central session.
                Assert.All(local, c => Assert.IsType<LocalCamera>(c));
                // At least one local camera has a central name, which shows the download reached
                // the local database.
                Assert.Contains(local, c => central.Contains(c.Name));
            }
            finally
            {
                Central();
            }
        }

        [Fact]
        public void LocalUserCreatedInTheUserManagerLogsInOffline()
        {
            // The suffix comes from the tick count modulo 100000; ticks ending in 12345 give
            // local12345, which keeps repeated runs from sharing a name.
            string name = "local" + DateTime.Now.Ticks % 100000;
            try
            {
                AddLocalUser(name, -1);
                Login(name, true);
                Assert.Equal(name, ModuleManager.Instance.Context.User.Name);
                Assert.Null(TORTAVIA.NetView.Proxy.DllImport.CmsServer.LoggedInUser);
            }
            finally
            {
                Central();
                App.Run(() =>
                {
                    // Local users live in the common database file, so that file is opened for the
                    // delete and closed afterwards.
                    LocalClientApplication.Instance.ConnectCommonDBFile();
                    LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM LocalUser WHERE UserName = @p0", name);
                    LocalClientApplication.Instance.CloseDBConnect();
                });
            }
        }

        /// <summary>Shows the local database's devices in the device pad (显示本地设备, at the centre) and returns the node of the local root office.</summary>
        static TreeNode ShowLocal()
        {
            TreeMenu(App.Run(() => Tree.Nodes[0]), "ShowLocal");
            TreeNode route = null;
            // Waits for the root node whose Tag is a LocalDBRoute and that already has children;
            // its first child is taken as the local root office.
            Assert.True(App.WaitFor(() => (route = Tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag is TORTAVIA.NetView.Module.LocalDBRoute)) != null && route.Nodes.Count > 0));
            return App.Run(() => route.Nodes[0]);
        }

        static void Edit(string menu, TreeNode node, string name)
        {
            // The same helper serves the create and modify menus for encoders and cameras, because
            // all of them open a LocalEditForm.
            Dialog<TORTAVIA.NetView.UI.Base.LocalEditForm>(() => TreeMenu(node, menu), f =>
            {
                f.Controls.OfType<TextBox>().First().Text = name;
                TextBox ip = f.Controls.OfType<TextBox>().ElementAtOrDefault(1);
                if (f is TORTAVIA.NetView.UI.Base.LocalEncderForm && ip.Text == "") ip.Text = "127.0.0.1";
                Ok(f);
            });
        }

        static string[] LocalDevices(string tag)
        {
            // Returns TypeName:suffix pairs, sorted; a LocalCamera named lt123cam2 gives
            // LocalCamera:cam2, so the check ignores load order.
            return App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<Device>().Where(d => d.Name.StartsWith(tag)).Select(d => d.GetType().Name + ":" + d.Name.Substring(tag.Length)).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void LocalEncoderAndCameraAreCreatedEditedAndDeletedAndKeptAfterLoggingInAgain()
        {
            string tag = "lt" + DateTime.Now.Ticks % 100000;
            try
            {
                EnterLocal();
                // Local devices are created from the centre, through the local view that ShowLocal
                // opens, so the test returns to the central session after EnterLocal.
                Login(App.User, false);
                TreeNode root = ShowLocal();
                Edit("LocalCreatePUTop", root, tag + "enc");
                TreeNode enc = Node(t => t is LocalEncoder && ((LocalEncoder)t).Name == tag + "enc");
                Edit("LocalCreateCamera", enc, tag + "cam");
                Edit("LocalModifyPU", enc, tag + "enc2");
                // The camera is found by its created name before being renamed to cam2.
                Edit("LocalModifyCamera", Node(t => t is LocalCamera && ((LocalCamera)t).Name == tag + "cam"), tag + "cam2");
                // A fresh offline login reads the devices back from the local database, which
                // proves the edits were stored.
                Login(App.User, true);
                Assert.Equal(new[] { "LocalCamera:cam2", "LocalEncoder:enc2" }, LocalDevices(tag));
                Login(App.User, false);
                ShowLocal();
                // The camera is deleted before its encoder.
                foreach (string menu in new[] { "LocalDeleteCamera", "LocalDeletePU" })
                {
                    // Picks a LocalCamera for the camera menu and a non-camera device for the
                    // encoder menu.
                    TreeNode n = Node(t => t is Device && ((Device)t).Name.StartsWith(tag) && (t is LocalCamera) == (menu == "LocalDeleteCamera"));
                    // Posted, because the delete asks for confirmation in a modal box that
                    // LoginTests.Answer then answers Yes.
                    App.MainForm.BeginInvoke((Action)(() => TreeMenu(n, menu)));
                    LoginTests.Answer(DialogResult.Yes);
                }
                Login(App.User, true);
                Assert.Empty(LocalDevices(tag));
            }
            finally
            {
                Central();
            }
        }

        [Fact]
        public void CreatingAnEncoderPastTheLimitIsRefused()
        {
            string tag = "lm" + DateTime.Now.Ticks % 100000;
            try
            {
                // This test starts at the centre and opens the local view without EnterLocal.
                Office root = (Office)ShowLocal().Tag;
                // fill the local database up to the limit of 100 encoders (MaxEncoderCount) that CreatePUCommand counts
                App.Run(() =>
                {
                    var type = EncoderDevice.EncoderDeviceType.EncoderDeviceTypes.First(t => LocalPUTypeHelper.IsPUTypeLocal(t.ID));
                    // Starts from the current count, so only the missing encoders are added: with
                    // 37 present, 63 are created, named tag37 to tag99.
                    for (int i = TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<EncoderDevice>().Count; i < 100; i++)
                        TORTAVIA.NetView.NLMProxy.LocalEncoderOperation.Instance.CreatePU(new LocalEncoder(root) { Name = tag + i, IP = "127.0.0.1", DeviceType = type });
                });
                // The root is read again so that the tree and the item list reflect the rows just
                // written.
                root = (Office)ShowLocal().Tag; // read again from the database
                Assert.Equal(100, App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<EncoderDevice>().Count));
                // Posted, because the refusal comes up as a modal message box.
                App.MainForm.BeginInvoke((Action)(() => TreeMenu(Node(t => t == root), "LocalCreatePUTop")));
                Assert.True(App.WaitFor(() => App.OpenForms("MessageBoxForm").Length > 0));
                Assert.Equal("Error", App.Run(() => App.OpenForms("MessageBoxForm")[0].Text)); // LocalDeviceManagement.MaxCount
                LoginTests.Answer(DialogResult.OK);
                // No LocalEditForm opened, which shows the limit was checked before the dialog
                // appeared.
                Assert.Empty(App.Run(() => Application.OpenForms.OfType<TORTAVIA.NetView.UI.Base.LocalEditForm>().ToArray()));
            }
            finally
            {
                App.Run(() =>
                {
                    // Encoders live in the user database file; their rows go first because the
                    // subquery finds their IDs through Device names, which the second delete
                    // removes.
                    LocalClientApplication.Instance.ConnectUserDBFile();
                    LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM Encoder WHERE ID IN (SELECT ID FROM Device WHERE Name LIKE @p0)", tag + "%");
                    LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM Device WHERE Name LIKE @p0", tag + "%");
                    LocalClientApplication.Instance.CloseDBConnect();
                });
                Central();
            }
        }
    }
}
