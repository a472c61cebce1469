/*
 * Checks the video features end to end through the running client's own UI. Each test opens the
 * video view from the menu and starts cameras by raising a double-click on their device-tree node.
 * It then acts on players only through named right-click menu items. Results are read back from
 * player state, the file system or CmsServer's records. Every access to controls and module state
 * goes through App.Run, and App.WaitFor polls a condition, with the second argument as its limit
 * where given. Most playing tests end with Stop so that the shared windows start idle for the next
 * test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using PatrolConfig;
using SearchAddIns.FileSearch;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy.DllImport;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility.Base;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// Live video, recorded files, favorites, patrol groups and help, each from the menu that opens it.
    /// </summary>
    public class RtvideoTests
    {
        public RtvideoTests()
        {
            // Each test first waits for a logged-in session with the root office loaded, so that
            // later lookups of menus, devices and the device tree run against a loaded session.
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined && ModuleManager.Instance.RootOffice != null, 60));
        }

        static CameraDevice Camera(string id)
        {
            // Single throws if no camera or more than one camera has this ID.
            return App.Run(() => ModuleManagerHelper.GetItems(typeof(CameraDevice)).Cast<CameraDevice>().Single(c => c.ID == id));
        }

        /// <summary>Runs the item without waiting (it opens a modal form), then the step on that form (by type name).</summary>
        static void Modal(Control owner, string id, string formType, Action<Form> step)
        {
            // BeginInvoke queues the menu click and returns at once; a blocking call would wait
            // for the modal form to close, and the step that closes it could never run.
            App.MainForm.BeginInvoke((Action)(() => ContextItem(owner, id)));
            Form form = null;
            // The lambda stores the match, so the step acts on the same visible form that the wait
            // found by type name.
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType)) != null), "no " + formType);
            App.Run(() => step(form));
        }

        static ViewPlayManager OpenVideo()
        {
            // Every caller gets the manager from the view singleton, so all tests share one set of
            // video windows.
            App.Run(() => App.Menu("View", "VideoView").PerformClick());
            return App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
        }

        [Fact]
        public void LiveVideoPlaysACameraDoubleClickedInTheDeviceTree()
        {
            ControlViewPlay window = PlayFromTree("300001");
            Assert.Equal("300001", App.Run(() => ((IViewPlay)window.Player).CameraDevice.ID));
            Assert.True(App.Run(() => window.IsPlaying && window.Visible));
            Stop();
        }

        [Fact]
        public void LiveVideoLayoutCyclesThroughFourNineAndMoreWindows()
        {
            ViewPlayManager manager = OpenVideo();
            Control player = App.Run(() => (Control)manager.Items[0].Player);
            Func<int> shown = () => App.Run(() => manager.Items.Count(i => i.Visible));
            Func<Type> layout = () => App.Run(() => manager.CurrentLayout.GetType());
            Type start = layout();
            // 下一个布局直到回到开始的布局: 1, 4, 6, 8, 9, 13, 25 个窗口
            System.Collections.Generic.List<int> counts = new System.Collections.Generic.List<int>();
            // NextLayout is clicked until the layout type returns to the starting one, and the
            // visible count is recorded after each click; the cap of 20 ends the loop if the cycle
            // never comes back.
            do
            {
                ContextItem(player, "NextLayout");
                counts.Add(shown());
            }
            while (layout() != start && counts.Count < 20);
            Assert.Equal(start, layout());
            // Sorting makes the check independent of the layout another test left active.
            Assert.Equal(new[] { 1, 4, 6, 8, 9, 13, 25 }, counts.OrderBy(c => c));
            ContextItem(player, "PreviewLayout");
            // PreviewLayout steps back one layout; for example, if the cycle started at 4 windows,
            // the counts end with 1 then 4, so the previous layout shows 1.
            Assert.Equal(counts[counts.Count - 2], shown());
            // One more NextLayout leaves the starting layout in place for later tests.
            ContextItem(player, "NextLayout");
        }

        [Fact]
        public void LiveVideoSnapshotWritesAPictureWhereTheVideoSettingsSay()
        {
            string folder = Path.Combine(Path.GetTempPath(), "video3-pictures");
            // The folder is removed first so that Single below sees only the picture this test
            // takes.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            // The configured path is saved here and restored in finally, because the setting
            // outlives this test.
            string old = App.Run(() => VideoConfigService.ManualPictureSavePath);
            App.Run(() => VideoConfigService.ManualPictureSavePath = folder);
            try
            {
                ControlViewPlay window = PlayFromTree("300001");
                ContextItem(App.Run(() => (Control)window.Player), "CatchPicture");
                // Single fails if the snapshot wrote no file or more than one.
                string picture = Directory.GetFiles(folder, "*_HandPic_*").Single();
                // Decoding the file shows that it holds an image, not just a created file.
                using (Stream stream = File.OpenRead(picture))
                using (Image image = Image.FromStream(stream)) Assert.True(image.Width > 0);
            }
            finally
            {
                App.Run(() => VideoConfigService.ManualPictureSavePath = old);
                Stop();
            }
        }

        [Fact]
        public void LiveVideoRecordingWritesAFileUntilStopped()
        {
            ControlViewPlay window = PlayFromTree("300001");
            Control player = App.Run(() => (Control)window.Player);
            string folder = App.Run(() => VideoConfigService.ManualRecordSavePath);
            // Files already in the record folder are listed first, so Except below isolates the
            // one this recording creates.
            string[] before = Directory.GetFiles(folder, "*_HandVideo_*");
            ContextItem(player, "StartRecord");
            Assert.True(App.Run(() => window.IsRecording));
            string record = Directory.GetFiles(folder, "*_HandVideo_*").Except(before).Single();
            // The file may exist while still empty, so the test waits up to 30 for data.
            Assert.True(App.WaitFor(() => new FileInfo(record).Length > 0, 30), "the recording does not grow");
            ContextItem(player, "StopRecord");
            Assert.False(App.Run(() => window.IsRecording));
            // The size is taken after StopRecord and compared again after 1.5 seconds; an equal
            // length shows that writing has stopped.
            long size = new FileInfo(record).Length;
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(size, new FileInfo(record).Length);
            Stop();
        }

        [Fact]
        public void LiveVideoPtzCommandsReachTheCms()
        {
            ControlViewPlay window = PlayFromTree("300002");
            Control player = App.Run(() => (Control)window.Player);
            // Reads camera 300002's Device record from CmsServer and joins its last command and
            // parameter, giving for example "0 0".
            Func<string> ptz = () => { var c = CmsServer.Records("Device").Single(d => d["device_id"] == "300002"); return c["ptz_command"] + " " + c["ptz_param"]; };
            // 辅助设备: 打开灯光 (命令 0, 开始), 关闭灯光 (命令 0, 停止)
            ContextItem(player, "LightPowerOn");
            Assert.Equal("0 0", ptz());
            ContextItem(player, "LightPowerOff");
            Assert.Equal("0 1", ptz());
            Stop();
        }

        [Fact]
        public void LiveVideoStopAndStopAllLeaveTheWindowsIdle()
        {
            ControlViewPlay first = PlayFromTree("300001");
            // Passing false keeps the first camera playing, so the second camera lands in another
            // window, which NotSame checks.
            ControlViewPlay second = PlayFromTree("300002", false);
            Assert.NotSame(first, second);
            ContextItem(App.Run(() => (Control)second.Player), "StopVideo");
            // The wait requires both the window flag and the player state to show the stop.
            Assert.True(App.WaitFor(() => !second.IsPlaying && ((ViewPlay)second.Player).PlatState == PlayState.Stop));
            Assert.True(App.Run(() => first.IsPlaying));
            // The second camera is started again so that StopAllPlay has two playing windows to
            // stop.
            PlayFromTree("300002", false);
            ContextItem(App.Run(() => (Control)first.Player), "StopAllPlay");
            ViewPlayManager manager = App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
            // Every window, including ones that never played, must end neither flagged as playing
            // nor in the Playing state.
            Assert.True(App.WaitFor(() => manager.Items.All(i => !i.IsPlaying && ((ViewPlay)i.Player).PlatState != PlayState.Playing)));
        }

        [Fact]
        public void LiveVideoShortcutKeysMoveTheSelection()
        {
            ViewPlayManager manager = OpenVideo();
            // Reads VideoNo of the selected window; the first window is 1.
            Func<int> selected = () => App.Run(() => ((ControlViewPlay)manager.SelectedItem).VideoNo);
            // 2x2 的四画面布局 (其他测试可能留下别的布局)
            Control player = App.Run(() => (Control)manager.Items[0].Player);
            // NextLayout is clicked at most ten times, until four windows show.
            for (int i = 0; i < 10 && App.Run(() => manager.Items.Count(w => w.Visible)) != 4; i++) ContextItem(player, "NextLayout");
            App.Run(() => manager.SelectedItem = manager.Items[0]);
            // 按键经播放控件到窗口, 由视频管理器的快捷键 (插件树的 KeyStokeWorkItem) 处理
            Key(manager, Keys.Right);
            // In the 2x2 grid, Right from window 1 gives 2, Down from 2 gives 4, and Tab from 4
            // wraps to 1.
            Assert.Equal(2, selected());
            Key(manager, Keys.Down);
            Assert.Equal(4, selected());
            Key(manager, Keys.Tab);
            Assert.Equal(1, selected());
        }

        [Fact]
        public void RecordedFilesAreFoundPlayedBackAndDownloaded()
        {
            App.Run(() => App.Menu("Search", "FileSearch").PerformClick());
            FileSearchControl search = App.Run(() => FileSearchViewContent.Instance.fileSearchControl);
            App.Run(() =>
            {
                TreeView tree = Find<TreeView>(search);
                // Only the node tagged with camera 300001 is checked, and every other node is
                // unchecked.
                foreach (TreeNode node in tree.Nodes.Cast<TreeNode>().SelectMany(Flatten))
                    node.Checked = node.Tag is CameraDevice && ((CameraDevice)node.Tag).ID == "300001";
                // The range ends a day past now so that recordings made today fall inside it.
                search.SetTime(new DateTime(2024, 1, 1), DateTime.Now.AddDays(1));
            });
            ListView list = App.Run(() => search.fileSearchListView.listView1);
            bool searched = false;
            // Search shows a modal waiting form, so it is queued, and searched marks when the call
            // has returned.
            App.MainForm.BeginInvoke((Action)(() => { search.Search(); searched = true; }));
            // Results must be listed and the waiting form visible before the form is closed.
            Assert.True(App.WaitFor(() => list.Items.Count > 0 && Application.OpenForms.OfType<WaitingForm>().Any(f => f.Visible)));
            App.Run(() => Application.OpenForms.OfType<WaitingForm>().First().Close());
            // 等模态的等待窗口真正退出, 下一次查询才能再显示它
            Assert.True(App.WaitFor(() => searched));

            // 双击一行: 在视频视图的当前窗口回放
            App.Run(() => { list.Items[list.Items.Count - 1].Selected = true; search.fileSearchListView.PlaySelected(); });
            ViewPlayManager manager = App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
            ControlViewPlay window = App.Run(() => (ControlViewPlay)manager.SelectedItem);
            // as yields null if the selected window is not playing a file back, and NotNull
            // catches that.
            IFilePlayBack file = App.Run(() => window.Player as IFilePlayBack);
            Assert.NotNull(file);
            Control player = (Control)file;
            // The speed is changed before the pause so that the speed after resuming can be
            // compared below.
            ContextItem(player, "SpeedUp");
            ContextItem(player, "Pause");
            Assert.Equal(FilePlayBackState.Pause, App.Run(() => file.FilePlayState));
            ContextItem(player, "PlayFile");
            Assert.Equal(FilePlayBackState.Playing, App.Run(() => file.FilePlayState));
            // 暂停后继续: 显示的速度就是播放的速度
            object played = App.Run(() => typeof(AxNETVIEWPLAYERADVLib.AxNetViewPlay).GetField("fileSpeed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(player.Controls.OfType<AxNETVIEWPLAYERADVLib.AxNetViewPlay>().Single()));
            // The private fileSpeed field of the ActiveX player, read by reflection, must equal
            // the speed that ViewPlay reports.
            Assert.Equal(App.Run(() => ((ViewPlay)player).FilePlaySpeed), played);
            ContextItem(player, "StopFilePlayBack");
            Assert.False(App.Run(() => window.IsPlaying));
            // 状态改变时开着的右键菜单关闭后才销毁(先销毁它, 下一次点击就让程序退出), 下一次右键给出新状态的菜单
            ContextMenuStrip open = App.Run(() => player.ContextMenuStrip);
            // The menu is shown and playback restarted while it is still open, so the state change
            // happens under an open menu.
            App.Run(() => { open.Show(player, 0, 0); search.fileSearchListView.PlaySelected(); });
            Assert.False(App.Run(() => open.IsDisposed));
            App.Run(() => open.Close());
            Assert.True(App.WaitFor(() => open.IsDisposed));
            // Stops the playback restarted above before the download.
            ContextItem(player, "StopFilePlayBack");

            // 下载到另存为对话框给出的文件
            string target = Path.Combine(Path.GetTempPath(), "rtvideo-download.zv");
            // The target is deleted first so that the length check sees only the downloaded file.
            File.Delete(target);
            // Only the last row stays selected, so exactly one file is downloaded.
            App.Run(() => { foreach (ListViewItem i in list.Items) i.Selected = i.Index == list.Items.Count - 1; });
            Modal(list, "DownLoad", "DialogForm", f =>
            {
                // The file name box is the combo whose text ends in .zv; replacing its text sets
                // the save target.
                f.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".zv")).Text = target;
                f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            // The download runs on after the dialog closes; the wait looks in the shared
            // collection for this path marked Downloaded, up to 30.
            Assert.True(App.WaitFor(() => StaticCollection.Instance.Collection.Cast<DownloadState>()
                .Any(s => s.FileDetail.DownLoadPath == target && s.DownLoadingState == DownLoadingState.Downloaded), 30));
            Assert.True(new FileInfo(target).Length > 0);
        }

        static ControlViewPlay PlayFromTree(string id, bool stopAll = true)
        {
            ViewPlayManager manager = OpenVideo();
            // stopAll false keeps the windows already playing, which the stop test needs to run
            // two cameras.
            if (stopAll) App.Run(() => manager.StopAllPlay());
            TreeView tree = null;
            TreeNode node = null;
            // 登录后设备树可能还在装载
            Assert.True(App.WaitFor(() => (node = (tree = Find<TreeView>(VideoViewContent.Instance.Explorer.ViewContentCollection.Single(v => v is ClassicalStyleExplorerContent).Control))
                .Nodes.Cast<TreeNode>().SelectMany(Flatten).SingleOrDefault(n => n.Tag is CameraDevice && ((CameraDevice)n.Tag).ID == id)) != null), "camera " + id + " is not in the device tree");
            App.Run(() =>
            {
                // OnNodeMouseDoubleClick is protected, so it is invoked by reflection with a
                // left-button double-click on the node, raising the tree's double-click event.
                typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
            });
            // The camera plays in the selected window, which is returned only once its player
            // reports Playing.
            ControlViewPlay window = App.Run(() => (ControlViewPlay)manager.SelectedItem);
            Assert.True(App.WaitFor(() => ((ViewPlay)window.Player).PlatState == PlayState.Playing), "camera " + id + " does not play");
            return window;
        }

        static void Stop()
        {
            App.Run(() => VideoViewContent.Instance.ViewGroup.Manager.StopAllPlay());
        }

        /// <summary>Presses and releases the key on the player of the selected window.</summary>
        static void Key(ViewPlayManager manager, Keys key)
        {
            App.Run(() =>
            {
                // Keys go to the ActiveX control inside the selected player; its protected
                // OnKeyDown and OnKeyUp are invoked in that order as one press and release.
                Control player = ((ViewPlay)((ControlViewPlay)manager.SelectedItem).Player).Controls.OfType<AxNETVIEWPLAYERADVLib.AxNetViewPlay>().Single();
                foreach (string m in new[] { "OnKeyDown", "OnKeyUp" })
                    typeof(Control).GetMethod(m, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(player, new object[] { new KeyEventArgs(key) });
            });
        }
    }
}
