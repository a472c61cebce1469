using System;
using System.Linq;
using System.Windows.Forms;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Xunit;

namespace NetView.Tests
{
    /// <summary>
    /// Local (offline) mode: local users (Tools / 本地用户管理), local devices in the device pad's context menu, kept in
    /// the local SQLite database (re-read by logging out and in again), and the encoder-count limit.
    /// </summary>
    public class LocalTests
    {
        static T Find<T>(Control c, Func<T, bool> f) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                T t = k as T;
                if (t != null && f(t)) return t;
                T r = Find<T>(k, f);
                if (r != null) return r;
            }
            return null;
        }

        /// <summary>Opens the modal form that the action opens (the first visible one other than the main window) and runs the step on it.</summary>
        static void Dialog(Action open, Action<Form> step)
        {
            App.MainForm.BeginInvoke(open);
            Form f = null;
            Assert.True(App.WaitFor(() => (f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != App.MainForm && x.Visible)) != null), "no dialog");
            App.Run(() => step(f));
            Assert.True(App.WaitFor(() => !f.Visible), "the dialog stays open: " + f.Text);
        }

        static void Ok(Form f)
        {
            f.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
        }

        /// <summary>Logs out and logs in through the login dialog (System / Login), locally or at the centre.</summary>
        static void Login(string user, bool local)
        {
            App.Run(() => { if (ModuleManager.Instance.Context.LoginState == LoginState.Logined) ModuleManager.Instance.Logout(); });
            Dialog(() => App.Menu("System", "Login").PerformClick(), f =>
            {
                TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                boxes[1].Text = user;
                boxes[2].Text = App.Password;
                f.Controls.OfType<CheckBox>().Single().Checked = local;
                f.Controls.OfType<Button>().First(b => b.Text == "登录").PerformClick();
            });
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            Assert.Equal(local, ModuleManager.Instance.IsLocalLogin);
        }

        /// <summary>Back at the centre as admin, with no dialog left open, as the other tests expect.</summary>
        static void Central()
        {
            App.Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != App.MainForm).ToArray()) f.Close(); });
            Login(App.User, false);
        }

        /// <summary>Creates a local user in Tools / 本地用户管理 (type: index in the dialog's list, 0 管理员, -1 the default 普通用户) unless one of that name exists.</summary>
        static void AddLocalUser(string name, int type)
        {
            App.Run(() => App.Menu("Tools", "LocalCustomManager").PerformClick());
            ListView list = App.Run(() => LocalCustomManager.CustomManagerView.Instance.Controls.OfType<ListView>().Single());
            if (App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == name))) return;
            ToolStrip bar = App.Run(() => LocalCustomManager.CustomManagerView.Instance.Controls.OfType<ToolStrip>().Single());
            Dialog(() => bar.Items["Add"].PerformClick(), f =>
            {
                TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = name;
                boxes[2].Text = boxes[3].Text = App.Password;
                if (type >= 0) f.Controls.OfType<ComboBox>().Single().SelectedIndex = type;
                Ok(f);
            });
            Assert.True(App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == name)));
        }

        static TreeView Tree
        {
            get { return TORTAVIA.NetView.AddIn.DeviceExplorerPad.Instance.TreeView; }
        }

        static TreeNode Node(Func<object, bool> tag)
        {
            return App.Run(() => Descendants(Tree.Nodes).FirstOrDefault(n => tag(n.Tag)));
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Descendants(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
        }

        /// <summary>Selects the node and clicks an item of the device tree's context menu (conditions evaluated as when it opens).</summary>
        static void TreeMenu(TreeNode node, string id)
        {
            App.Run(() =>
            {
                Tree.SelectedNode = node;
                ICSharpCode.Core.MenuService.UpdateStatus(Tree.ContextMenuStrip.Items);
                Tree.ContextMenuStrip.Items.Find(id, true).Single(i => i.Available).PerformClick();
            });
        }

        [Fact]
        public void LocalUserCreatedInTheUserManagerLogsInOffline()
        {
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
                    LocalClientApplication.Instance.ConnectCommonDBFile();
                    LocalDBApplocation.Instance.ExeCommandNoQuery("DELETE FROM LocalUser WHERE UserName = @p0", name);
                    LocalClientApplication.Instance.CloseDBConnect();
                });
            }
        }
    }
}
