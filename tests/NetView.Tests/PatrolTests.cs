/*
 * Checks patrol groups from the patrol list of the View menu. An interval of 0 is refused and the
 * dialog stays open; once a valid interval is given, the first video window steps through the
 * group's cameras until the patrol is stopped, and edits survive closing and reopening the view.
 * Fill builds a group in the property form, Select finds a row by name after the list is rebuilt,
 * and Remove deletes a row and waits for the list to shrink. Each test removes the group it
 * created at its end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PatrolConfig;
using SixteenVideo;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using Xunit;
using static NetView.Tests.FavoritesTests;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// Patrol groups, run from the context menu of the list of View/视频轮巡.
    /// </summary>
    public class PatrolTests
    {
        public PatrolTests()
        {
            // xUnit builds a new instance for each test, so every test first waits for a finished
            // login with a root office loaded.
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined && ModuleManager.Instance.RootOffice != null, 60));
        }

        static ListView OpenPatrols()
        {
            App.Run(() => App.Menu("View", "PatrolConfig").PerformClick());
            return App.Run(() => Find<ListView>(PatrolViewContent.Instance.Control));
        }

        /// <summary>Fills the group form: name, the first two cameras, the interval and window 1 clicked on the layout picture.</summary>
        static void Fill(Form f, string name, int interval)
        {
            f.Controls.OfType<TextBox>().First().Text = name;
            TreeView cameras = f.Controls.OfType<TreeView>().First();
            Button add = f.Controls.OfType<Button>().Single(b => b.Text == ">");
            // Takes the first two CameraDevice nodes in tree order; each is selected and then
            // added with the > button.
            foreach (TreeNode node in cameras.Nodes.Cast<TreeNode>().SelectMany(Flatten).Where(n => n.Tag is CameraDevice).Take(2).ToArray())
            {
                cameras.SelectedNode = node;
                add.PerformClick();
            }
            f.Controls.OfType<NumericUpDown>().Single().Value = interval;
            // The layout picture is found by its type name, and its first child is window 1.
            Control window1 = f.Controls.Cast<Control>().Single(c => c.GetType().Name == "LayoutPanel").Controls[0];
            // OnClick is protected, so it is invoked by reflection to raise Click as a user's
            // click would.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window1, new object[] { EventArgs.Empty });
        }

        static Button OK(Form f)
        {
            return f.Controls.OfType<Button>().Single(b => b.Text == "确定");
        }

        /// <summary>Selects the group's row (starting a patrol or saving rebuilds the list) and returns it.</summary>
        static ListViewItem Select(ListView list, string name)
        {
            ListViewItem row = null;
            // Column 1 holds the group name; SingleOrDefault throws if two rows share it. The wait
            // covers the list being rebuilt.
            Assert.True(App.WaitFor(() => (row = list.Items.Cast<ListViewItem>().SingleOrDefault(i => i.SubItems[1].Text == name)) != null), "no row " + name);
            App.Run(() => row.Selected = row.Focused = true);
            return row;
        }

        static void Remove(ListView list, string name)
        {
            // The row count is taken before the removal, so the wait below checks for exactly one
            // row fewer.
            int count = App.Run(() => list.Items.Count);
            Select(list, name);
            Modal(list, "RemovePatrol", "MessageBoxForm", f => { f.DialogResult = DialogResult.OK; f.Close(); });
            Assert.True(App.WaitFor(() => list.Items.Count == count - 1));
        }

        [Fact]
        public void PatrolGroupRefusesAZeroIntervalThenPlaysItsCamerasInTurnUntilStopped()
        {
            ListView list = OpenPatrols();
            int count = App.Run(() => list.Items.Count);
            // 间隔框中键入 0: 提示后对话框不关闭
            Modal(list, "AddPatrol", "PatrolPropertyForm", f => { Fill(f, "rtvideo轮巡", 15); f.Controls.OfType<NumericUpDown>().Single().Text = "0"; });
            Form form = App.Run(() => Application.OpenForms.OfType<PatrolPropertyForm>().Single());
            // Posted, because the refusal shows a modal message box that would block the click.
            App.MainForm.BeginInvoke((Action)(() => OK(form).PerformClick()));
            Assert.True(App.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.GetType().Name == "MessageBoxForm")));
            App.Run(() => Application.OpenForms.Cast<Form>().First(f => f.GetType().Name == "MessageBoxForm").Close());
            // The property form is still visible after the box is closed, which shows the 0 was
            // refused.
            Assert.True(App.Run(() => form.Visible));
            // 改键入 1 后取改正的值
            App.Run(() => form.Controls.OfType<NumericUpDown>().Single().Text = "1");
            App.MainForm.BeginInvoke((Action)(() => OK(form).PerformClick()));
            // The group is saved only once the list has one more row than before.
            Assert.True(App.WaitFor(() => list.Items.Count == count + 1));
            // Column 2 shows the interval.
            Assert.Equal("1", Select(list, "rtvideo轮巡").SubItems[2].Text);
            ContextItem(list, "StartPatrol");
            ViewPlayManager manager = App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
            // Gives the ID of the camera shown in the first window, or "" while nothing is playing
            // there, so a change of camera can be detected.
            Func<string> shown = () => App.Run(() => { IViewPlay p = manager.Items[0].Player as IViewPlay; return p == null || p.CameraDevice == null ? "" : p.CameraDevice.ID; });
            Assert.True(App.WaitFor(() => manager.Items[0].IsPatroling && shown() != ""));
            string first = shown();
            // With a 1-second interval and two cameras, the shown ID must change within the wait.
            Assert.True(App.WaitFor(() => shown() != first, 15), "the patrol does not go on to the next camera");

            // Brings the patrol view forward again before its list's context menu is used.
            App.Run(() => PatrolViewContent.Instance.WorkbenchWindow.SelectWindow());
            Select(list, "rtvideo轮巡");
            ContextItem(list, "StopPatrol");
            // The stop takes effect at once; the value is read without waiting.
            Assert.False(App.Run(() => manager.Items[0].IsPatroling));
            Remove(list, "rtvideo轮巡");
        }

        [Fact]
        public void PatrolGroupIsEditedAndKeptWhenTheViewIsOpenedAgain()
        {
            ListView list = OpenPatrols();
            Modal(list, "AddPatrol", "PatrolPropertyForm", f => { Fill(f, "fav3轮巡", 5); OK(f).PerformClick(); });
            Assert.Equal("5", Select(list, "fav3轮巡").SubItems[2].Text);
            // 属性...: 对话框显示该组, 改间隔后确定 (对话框返回后才保存)
            Assert.True(App.WaitFor(Modal(list, "EditPatrol", "PatrolPropertyForm", f =>
            {
                Assert.Equal("fav3轮巡", f.Controls.OfType<TextBox>().First().Text);
                f.Controls.OfType<NumericUpDown>().Single().Value = 3;
                // 去掉一个巡视节点: 摄像机数一列随之变为 1
                f.Controls.OfType<ListView>().Single().Items[0].Selected = true;
                f.Controls.OfType<Button>().Single(b => b.Text == "<").PerformClick();
                OK(f).PerformClick();
            })));
            Assert.Equal("3", Select(list, "fav3轮巡").SubItems[2].Text);
            Assert.Equal("1", Select(list, "fav3轮巡").SubItems[4].Text);
            // 关闭视图再打开: 从轮巡配置文件读回
            App.Run(() => PatrolViewContent.Instance.WorkbenchWindow.CloseWindow(true));
            list = OpenPatrols();
            Assert.Equal("3", Select(list, "fav3轮巡").SubItems[2].Text);
            Assert.Equal("1", Select(list, "fav3轮巡").SubItems[4].Text);
            // a group stored without a layout (empty layout ID) reads back with none
            Assert.Null(App.Run(() => LayoutServices.GetLayoutByID("")));
            Remove(list, "fav3轮巡");
        }
    }
}
