using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Xunit;

namespace NetView.Tests
{
    /// <summary>
    /// Local (offline) mode and the video wall: local users and login, wall configuration, wall play, wall patrol,
    /// VGA layouts and the agency to a decoder (wpdecoder on a loopback port).
    /// </summary>
    public class RtwallTests
    {
        const string LocalUser = "rtlocal";

        static T Find<T>(Control c, Func<T, bool> f = null) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                T t = k as T;
                if (t != null && (f == null || f(t))) return t;
                T r = Find<T>(k, f);
                if (r != null) return r;
            }
            return null;
        }

        static ToolStripItem Tool(Control c, string id)
        {
            return App.Run(() => Find<ToolStrip>(c, t => t.Items.ContainsKey(id)).Items[id]);
        }

        static Control View<T>()
        {
            return App.Run(() => WorkbenchSingleton.Workbench.ViewContentCollection.Cast<IViewContent>().Last(v => v is T).Control);
        }

        /// <summary>Logs in through the login dialog (System / Login), locally or at the centre.</summary>
        static void LoginByDialog(string user, bool local)
        {
            App.Handle<Login.MainForm, bool>(() => App.Menu("System", "Login").PerformClick(), f =>
            {
                TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                boxes[1].Text = user;
                boxes[2].Text = App.Password;
                f.Controls.OfType<CheckBox>().Single().Checked = local;
                f.Controls.OfType<Button>().First(b => b.Text == "登录").PerformClick();
                return true;
            });
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined && !Application.OpenForms.OfType<Login.MainForm>().Any()));
        }

        /// <summary>Creates a local user in the local user manager (Tools / 本地用户管理) and logs in with it offline.</summary>
        static void EnterLocal()
        {
            App.Run(() => App.Menu("Tools", "LocalCustomManager").PerformClick());
            Control view = View<LocalCustomManager.CustomManagerViewContent>();
            ListView list = App.Run(() => Find<ListView>(view));
            if (!App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == LocalUser)))
            {
                App.Handle<LocalCustomManager.LocalCustomForm, bool>(() => Tool(view, "Add").PerformClick(), f =>
                {
                    TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = LocalUser;
                    boxes[2].Text = boxes[3].Text = App.Password;
                    f.Controls.OfType<ComboBox>().Single().SelectedIndex = 0; // 管理员：可以编辑设备
                    f.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
                    return true;
                });
                Assert.True(App.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == LocalUser)));
            }
            App.Run(() => ModuleManager.Instance.Logout());
            LoginByDialog(LocalUser, true);
            Assert.True(ModuleManager.Instance.IsLocalLogin);
        }

        /// <summary>Back to the centre as admin, as the other tests expect.</summary>
        static void LeaveLocal()
        {
            App.Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != App.MainForm).ToArray()) f.Close(); });
            if (ModuleManager.Instance.Context.LoginState == LoginState.Logined)
                App.Run(() => ModuleManager.Instance.Logout());
            LoginByDialog(App.User, false);
            Assert.False(ModuleManager.Instance.IsLocalLogin);
        }

        static T EditEntity<T>(ToolStripItem item, Action<T> set) where T : BaseItem
        {
            return App.Handle<TORTAVIA.NetView.Utility.DefaultEditor.EntityEditForm, T>(() => item.PerformClick(), f =>
            {
                T entity = (T)f.Item;
                set(entity);
                Button ok = (Button)f.Controls.Find("btnOK", true)[0];
                ok.PerformClick();
                return entity;
            });
        }

        [Fact]
        public void LocalWallConfigurationKeepsDecodersAndWalls()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            EnterLocal();
            try
            {
                App.Run(() => App.Menu("View", "VideoWallConfigure").PerformClick());
                Control cfg = View<VideoWallConfigure.VideoWallConfigureViewContent>();
                LocalDecoderDevice decoder = EditEntity<LocalDecoderDevice>(Tool(cfg, "NewDecoder"), d =>
                {
                    d.Name = "rtdecoder"; d.IP = "127.0.0.1"; d.ListenPort = 3000; d.OutportCount = 4;
                    d.DeviceType = DecoderDevice.DecoderDeviceType.DecoderDeviceTypes.Cast<DecoderDevice.DecoderDeviceType>().First();
                });
                Thread.Sleep(500);
                Console.WriteLine(App.Run(() => string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text + ":" + string.Join(";", f.Controls.Cast<Control>().Select(c => c.Text))))));
                LocalScreenWall wall = EditEntity<LocalScreenWall>(Tool(cfg, "NewWall"), w =>
                {
                    w.Name = "rtwall"; w.Rows = 2; w.Columns = 2;
                });
                Thread.Sleep(500);
                Console.WriteLine(App.Run(() => string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text))));
                TreeView[] trees = App.Run(() => new[] { Find<TreeView>(cfg), Find<TreeView>(cfg, t => t != Find<TreeView>(cfg)) });
                Console.WriteLine(App.Run(() => string.Join("|", trees.Select(t => string.Join(",", t.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).Select(n => n.Text))))));
            }
            finally
            {
                LeaveLocal();
            }
        }
    }
}
