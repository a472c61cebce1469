using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// Local (offline) mode and the video wall: local users and login, wall configuration, wall play, wall patrol,
    /// VGA layouts and the agency to a decoder (wpdecoder on a loopback port).
    /// </summary>
    public class RtwallTests
    {
        static bool downloaded;
        /// <summary>The local walls stay in the local DB over runs: a wall's name holds the run and the decoder's port.</summary>
        static readonly string run = DateTime.Now.ToString("HHmmssfff");

        static string WallName(int port)
        {
            return "rtwall" + port + "-" + run;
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

        /// <summary>
        /// Downloads the centre's devices (下载到本地 in the device pad's context menu) once, makes the local user admin
        /// in the local user manager (Tools / 本地用户管理; same name as the central user, so it shares the download) and
        /// logs in with it offline.
        /// </summary>
        static void EnterLocal()
        {
            if (!downloaded)
            {
                App.Run(() =>
                {
                    TreeView tree = TORTAVIA.NetView.AddIn.DeviceExplorerPad.Instance.TreeView;
                    tree.SelectedNode = tree.Nodes[0];
                    ContextMenuStrip menu = tree.ContextMenuStrip;
                    ICSharpCode.Core.MenuService.UpdateStatus(menu.Items);
                    menu.Items.Find("DownLoad", true).Single(i => i.Visible || i.Available).PerformClick();
                });
                downloaded = true;
            }
            App.Run(() => App.Menu("Tools", "LocalCustomManager").PerformClick());
            Control view = View<LocalCustomManager.CustomManagerViewContent>();
            ListView list = App.Run(() => Find<ListView>(view));
            if (!App.Run(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == App.User)))
            {
                App.Handle<LocalCustomManager.LocalCustomForm, bool>(() => Tool(view, "Add").PerformClick(), f =>
                {
                    TextBox[] boxes = f.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = App.User;
                    boxes[2].Text = boxes[3].Text = App.Password;
                    f.Controls.OfType<ComboBox>().Single().SelectedIndex = 0; // 管理员：可以编辑设备
                    f.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
                    return true;
                });
                Assert.True(App.WaitFor(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == App.User)));
            }
            App.Run(() => ModuleManager.Instance.Logout());
            LoginByDialog(App.User, true);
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

        /// <summary>Starts an action that opens a modal form matching the condition, and runs the step on it.</summary>
        static void HandleForm(Action open, Func<Form, bool> which, Action<Form> step)
        {
            App.MainForm.BeginInvoke(open);
            Form form = null;
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != App.MainForm && f.Visible && which(f))) != null, 30),
                "no dialog; open: " + App.Run(() => string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text))));
            App.Run(() => step(form));
        }

        /// <summary>
        /// Runs the steps logged in locally, with a decoder stand-in on a free port (handed to the steps); then logs in
        /// centrally again, stops the decoder and returns what it logged.
        /// </summary>
        static string WithLocalDecoder(Action<int> steps)
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            int port;
            using (System.Diagnostics.Process decoder = StartDecoder(out port))
            {
                EnterLocal();
                try
                {
                    steps(port);
                }
                finally
                {
                    LeaveLocal();
                    Thread.Sleep(300);
                    decoder.Kill();
                }
                return decoder.StandardOutput.ReadToEnd();
            }
        }

        /// <summary>A decoder stand-in (wpdecoder, built beside the tests) on a free loopback port.</summary>
        static System.Diagnostics.Process StartDecoder(out int port)
        {
            System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var info = new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(RtwallTests).Assembly.Location), "wpdecoder"), port + ":vga");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(info);
            Thread.Sleep(300);
            return p;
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

        /// <summary>
        /// Makes a local decoder (on a wpdecoder) and a 2x2 wall in the wall configuration (View / 电视墙配置), puts the
        /// decoder's first output on the first screen and saves the wall.
        /// </summary>
        static LocalScreenWall ConfigureWall(int port, bool fourChannels = false)
        {
            App.Run(() => App.Menu("View", "VideoWallConfigure").PerformClick());
            Control cfg = View<VideoWallConfigure.VideoWallConfigureViewContent>();
            LocalDecoderDevice decoder = EditEntity<LocalDecoderDevice>(Tool(cfg, "NewDecoder"), d =>
            {
                d.Name = "rtdecoder"; d.IP = "127.0.0.1"; d.ListenPort = port; d.OutportCount = 4;
                d.DeviceType = DecoderDevice.DecoderDeviceType.DecoderDeviceTypes.Cast<DecoderDevice.DecoderDeviceType>().First();
            });
            LocalScreenWall wall = EditEntity<LocalScreenWall>(Tool(cfg, "NewWall"), w => { w.Name = WallName(port); w.Rows = 2; w.Columns = 2; });
            // the new wall is picked in the wall tree once the editor has closed
            TreeView walls = null;
            Assert.True(App.WaitFor(() => (walls = Find<TreeView>(cfg, t => t.Nodes.Count > 0 && t.Nodes[0].Tag is LocalScreenWall)) != null
                && walls.SelectedNode != null && walls.SelectedNode.Tag == wall));
            // the panel edits the new wall (not an older one): 快速分屏 offers its rows and columns
            HandleForm(() => Tool(cfg, "NewQuickScreen").PerformClick(), f => f.Controls.OfType<TextBox>().Any(), f =>
            {
                Assert.Equal("2x2", f.Controls.OfType<TextBox>().Single().Text);
                f.DialogResult = DialogResult.OK; // the input box's OK button
            });
            GraphLib.UI.GraphControl graph = App.Run(() => Find<GraphLib.UI.GraphControl>(cfg));
            Assert.True(App.WaitFor(() => graph.Shapes.Count == 4));
            // a screen with no output yet: its context menu opens with the split items disabled
            Assert.False(App.Run(() =>
            {
                Raise(graph, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, (int)(graph.Shapes[0].Location.X + 5), (int)(graph.Shapes[0].Location.Y + 5), 0));
                ICSharpCode.Core.MenuService.UpdateStatus(graph.ContextMenuStrip.Items);
                return graph.ContextMenuStrip.Items.Find("Set4Screen", true).Single().Enabled;
            }));
            App.Run(() =>
            {
                // drop the decoder's first output (dragged from the decoder tree) on the first screen
                TreeNode output = Find<TreeView>(cfg, t => t.Nodes.Count > 0 && t.Nodes[0].Tag is Office).Nodes[0].Nodes
                    .Cast<TreeNode>().Single(n => n.Tag == decoder).Nodes[0];
                var shape = graph.Shapes[0];
                System.Drawing.Point at = graph.PointToScreen(System.Drawing.Point.Round(new System.Drawing.PointF(shape.Location.X + shape.Size.Width / 2, shape.Location.Y + shape.Size.Height / 2)));
                var drop = new DragEventArgs(new DataObject(output.Tag), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy);
                typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(graph, new object[] { drop });
            });
            if (fourChannels)
            {
                // 4画面 in the screen's context menu: the screen's output takes the decoder's channels 1..4
                App.Run(() =>
                {
                    Raise(graph, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, (int)(graph.Shapes[0].Location.X + 5), (int)(graph.Shapes[0].Location.Y + 5), 0));
                    ICSharpCode.Core.MenuService.UpdateStatus(graph.ContextMenuStrip.Items);
                    graph.ContextMenuStrip.Items.Find("Set4Screen", true).Single().PerformClick();
                });
            }
            HandleForm(() => Tool(cfg, "SaveScreenWall").PerformClick(), f => f.GetType().Name == "MessageBoxForm", f => f.Close());
            return wall;
        }

        [Fact]
        public void LocalWallConfigurationKeepsDecodersAndWalls()
        {
            WithLocalDecoder(port =>
            {
                LocalScreenWall saved = ConfigureWall(port);
                // a restart: log out and in again, the wall is read back from the local database
                App.Run(() => ModuleManager.Instance.Logout());
                LoginByDialog(App.User, true);
                LocalScreenWall wall = App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<LocalScreenWall>().Single(w => w.Name == WallName(port)));
                Assert.NotSame(saved, wall);
                Assert.Equal(4, App.Run(() => wall.Screens.Count));
                Assert.Equal("1", App.Run(() => wall.Screens.Single(sc => sc.OutputChannel != null).OutputChannel.ID));
            });
        }

        static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>Clicks (mouse down) the middle of a screen of a wall graph.</summary>
        static void ClickScreen(GraphLib.UI.GraphControl graph, GraphLib.Shapes.Shape shape, MouseButtons button = MouseButtons.Left)
        {
            Raise(graph, "OnMouseDown", new MouseEventArgs(button, 1, (int)(shape.Location.X + shape.Size.Width / 2), (int)(shape.Location.Y + shape.Size.Height / 2), 0));
        }

        [Fact]
        public void LocalWallPlayPlaysACameraOnTheDecoderOutputAndStops()
        {
            WithLocalDecoder(port =>
            {
                GraphLib.UI.GraphControl graph;
                VideoWallPlay.ScreenShape screen = OpenWallPlay(port, out graph);
                // double-click a camera (downloaded from the centre) in the wall view's device tree
                PlayFirstCamera(View<VideoWallPlay.VideoWallPlayViewContent>());
                Assert.True(App.WaitFor(() => Playing(screen), 30));
                // 停止 in the screen's context menu
                App.Run(() => ScreenMenu(graph, screen, "StopPlay"));
                Assert.True(App.WaitFor(() => !Playing(screen), 30));
            });
        }

        /// <summary>
        /// Configures a wall (ConfigureWall), opens the wall view (View / 电视墙监控) on it and clicks its screen that has a
        /// decoder output.
        /// </summary>
        static VideoWallPlay.ScreenShape OpenWallPlay(int port, out GraphLib.UI.GraphControl graph, bool fourChannels = false)
        {
            ConfigureWall(port, fourChannels);
            App.Run(() => App.Menu("View", "VideoWallPlay").PerformClick());
            Control play = View<VideoWallPlay.VideoWallPlayViewContent>();
            TabControl tabs = App.Run(() => Find<TabControl>(play));
            Assert.True(App.WaitFor(() => tabs.TabPages.Cast<TabPage>().Any(t => t.Text == WallName(port))),
                "tabs " + App.Run(() => string.Join(",", tabs.TabPages.Cast<TabPage>().Select(t => t.Text))) + " walls " + App.Run(() => string.Join(",", TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<LocalScreenWall>().Select(w => w.Name))));
            GraphLib.UI.GraphControl g = graph = App.Run(() =>
            {
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == WallName(port));
                return Find<GraphLib.UI.GraphControl>(tabs.SelectedTab);
            });
            Assert.True(App.WaitFor(() => g.Shapes.Count == 4));
            // the screen of the output (not the child screens of a split that the wall may already show)
            VideoWallPlay.ScreenShape screen = App.Run(() =>
            {
                VideoWallPlay.ScreenShape[] shapes = g.Shapes.Cast<VideoWallPlay.ScreenShape>().ToArray();
                return shapes.Single(sh => sh.Screen.OutputChannel != null && !shapes.Any(p => p.ChildScreens.Contains(sh)));
            });
            App.Run(() => ClickScreen(g, screen));
            return screen;
        }

        /// <summary>Right-clicks the screen and clicks an item of its context menu.</summary>
        static void ScreenMenu(GraphLib.UI.GraphControl graph, VideoWallPlay.ScreenShape screen, string id)
        {
            ClickScreen(graph, screen, MouseButtons.Right);
            ICSharpCode.Core.MenuService.UpdateStatus(graph.ContextMenuStrip.Items);
            ToolStripItem item = graph.ContextMenuStrip.Items.Find(id, true).Single();
            Assert.True(item.Enabled);
            item.PerformClick();
        }

        [Fact]
        public void VgaLayoutOnALocalDecoderStartsAndEnds()
        {
            string log = WithLocalDecoder(port =>
            {
                GraphLib.UI.GraphControl graph;
                VideoWallPlay.ScreenShape screen = OpenWallPlay(port, out graph);
                // the VGA items are offered once the decoder has answered GetDecodeState (asynchronous) with its OnWallType
                Assert.True(App.WaitFor(() => screen.DecodeChannel.OutputChannel.DecoderDevice.OnWallType == OnWallType.VGA));
                foreach (string id in new[] { "StartLayoutLocal", "EscapeMulti" })
                {
                    // the decoder's answer is shown in a message box
                    HandleForm(() => ScreenMenu(graph, screen, id), f => f.GetType().Name == "MessageBoxForm", f => f.Close());
                }
            });
            Assert.Equal(2, log.Split('\n').Count(l => l.Contains("LayoutChange 0")));
        }

        /// <summary>Clicks an item of a tree's context menu (conditions evaluated as when it opens).</summary>
        static void TreeMenu(TreeView tree, string id)
        {
            ICSharpCode.Core.MenuService.UpdateStatus(tree.ContextMenuStrip.Items);
            tree.ContextMenuStrip.Items.Find(id, true).Single(i => i.Available).PerformClick();
        }

        [Fact]
        public void WallPatrolQueuePlaysPausesAndStops()
        {
            string log = WithLocalDecoder(port =>
            {
                LocalScreenWall wall = ConfigureWall(port);
                App.Run(() => App.Menu("View", "VideoWallPatrol").PerformClick());
                Control patrol = View<VideoWallPatrol.VideoWallPatrolViewContent>();
                TreeView tree = App.Run(() => Find<TreeView>(patrol, t => t.ContextMenuStrip != null));
                App.Run(() => tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == wall.Name));
                // 新建队列 on the wall: the queue's window is the screen with the decoder output
                HandleForm(() => TreeMenu(tree, "AddQueue"), f => f.Text == "VideoWallPatrol.PatrolQueue", f =>
                {
                    // 确定 and 取消 lie inside the dialog
                    foreach (Button b in new[] { "确定", "取消" }.Select(text => Find<Button>(f, x => x.Text == text)))
                        Assert.True(f.ClientRectangle.Contains(f.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), b.Text);
                    Find<TextBox>(f, t => !(t.Parent is UpDownBase)).Text = "rtqueue";
                    GraphLib.UI.GraphControl graph = Find<GraphLib.UI.GraphControl>(f);
                    ClickScreen(graph, graph.Shapes.Cast<VideoWallPlay.ScreenShape>().Single(sh => sh.Screen.OutputChannel != null));
                    Find<Button>(f, b => b.Text == "确定").PerformClick();
                });
                VideoWallPatrol.PatrolQueue queue = null;
                Assert.True(App.WaitFor(() => (queue = VideoWallPatrol.PatrolManager.Instance.SelectedItem as VideoWallPatrol.PatrolQueue) != null));
                Assert.Single(queue.TVPlayerList);
                // 选择摄像机 in the queue's toolbar
                HandleForm(() => Tool(patrol, "EditCameraArr").PerformClick(), f => f.Controls.OfType<CheckedListBox>().Any(), f =>
                {
                    f.Controls.OfType<CheckedListBox>().Single().SetItemChecked(0, true);
                    Find<Button>(f, b => b.Text == "确定").PerformClick();
                });
                Assert.True(App.WaitFor(() => queue.PatrolCameraList.Count == 1));
                App.Run(() => TreeMenu(tree, "PlayQueue"));
                Assert.Equal("Playing", queue.PlayManager.PlayState.ToString());
                App.Run(() => TreeMenu(tree, "PausePlayQueue"));
                Assert.Equal("Pause", queue.PlayManager.PlayState.ToString());
                App.Run(() => TreeMenu(tree, "StopPlayQueue"));
                Assert.Equal("Stop", queue.PlayManager.PlayState.ToString());
            });
            Assert.Contains("SetDecodeConfig 0", log);
        }

        /// <summary>Double-clicks the first camera (or the camera with that id) in the wall view's device tree; returns it.</summary>
        static CameraDevice PlayFirstCamera(Control play, string id = null)
        {
            return App.Run(() =>
            {
                TreeView tree = Find<TreeView>(play, t => t.Parent is SixteenVideo.ClassicalStyleExplorerControl);
                TreeNode node = tree.Nodes.Cast<TreeNode>().SelectMany(Descendants).First(n => n.Tag is CameraDevice && (id == null || ((CameraDevice)n.Tag).ID == id));
                Raise(tree, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
                return (CameraDevice)node.Tag;
            });
        }

        [Fact]
        public void ServerWallPlaysACameraOnAnOutputThroughTheCmsWhichKeepsIt()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            Func<TORTAVIA.NetView.AddIn.ScreenWallUnit> unit = () =>
            {
                // View / 电视墙监控 at the centre: the server's wall (cms-data.xml), its first screen selected
                App.Run(() => App.Menu("View", "VideoWallPlay").PerformClick());
                TabControl tabs = App.Run(() => Find<TabControl>(View<VideoWallPlay.VideoWallPlayViewContent>()));
                return App.Run(() =>
                {
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "指挥中心电视墙");
                    return Find<TORTAVIA.NetView.AddIn.ScreenWallUnitManager>(tabs.SelectedTab).SelectedItem;
                });
            };
            Assert.NotNull(unit().DecodeChannel);
            CameraDevice camera = PlayFirstCamera(View<VideoWallPlay.VideoWallPlayViewContent>());
            // closed and opened again, the view asks the CMS what the output plays (GetDecodeState)
            App.Run(() => WorkbenchSingleton.Workbench.ViewContentCollection.Cast<IViewContent>().Single(v => v is VideoWallPlay.VideoWallPlayViewContent).WorkbenchWindow.CloseWindow(true));
            TORTAVIA.NetView.AddIn.ScreenWallUnit reopened = unit();
            Assert.True(App.WaitFor(() => reopened.Camera != null && reopened.Camera.ID == camera.ID));
        }

        /// <summary>
        /// Opens View / 电视墙监控 at the centre on the server's wall (cms-data.xml), waits until it shows what its second
        /// screen plays (GetDecodeState), selects that screen, plays the camera on it (double-click in the device tree)
        /// and shows the navigation page of that type.
        /// </summary>
        static TORTAVIA.NetView.AddIn.ScreenWallUnit ServerUnitPlaying(string cameraId, string pageType, out Control page)
        {
            DecodeChannel channel = App.Run(() => TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.GetItems<ScreenWall>()
                .Single(w => w.Name == "指挥中心电视墙").Screens.ElementAt(1).OutputChannel.DecodeChannels[0]);
            int answers = 0;
            EventHandler answered = (s, e) => answers++;
            channel.VideoDecodeChanged += answered;
            App.Run(() => App.Menu("View", "VideoWallPlay").PerformClick());
            Control play = View<VideoWallPlay.VideoWallPlayViewContent>();
            TORTAVIA.NetView.AddIn.ScreenWallUnit unit = App.Run(() =>
            {
                TabControl tabs = Find<TabControl>(play);
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "指挥中心电视墙");
                var manager = Find<TORTAVIA.NetView.AddIn.ScreenWallUnitManager>(tabs.SelectedTab);
                return manager.SelectedItem = manager.Controls.Cast<TORTAVIA.NetView.AddIn.ScreenWallUnit>().Single(u => u.DecodeChannel == channel);
            });
            Assert.True(App.WaitFor(() => answers > 0));
            channel.VideoDecodeChanged -= answered;
            PlayFirstCamera(play, cameraId);
            Assert.True(App.WaitFor(() => unit.Camera != null && unit.Camera.ID == cameraId));
            page = App.Run(() =>
            {
                var bar = Find<MT.WindowsUI.NavigationPane.NavigateBar>(play);
                bar.SelectedButton = bar.NavigateBarButtons.Single(b => b.Tag.GetType().Name == pageType);
                return bar.SelectedButton.RelatedControl;
            });
            return unit;
        }

        /// <summary>Closes the wall view (the next test opens it afresh, its first screen selected).</summary>
        static void CloseWallView()
        {
            App.Run(() => { foreach (IViewContent v in WorkbenchSingleton.Workbench.ViewContentCollection.Cast<IViewContent>().Where(v => v is VideoWallPlay.VideoWallPlayViewContent).ToArray()) v.WorkbenchWindow.CloseWindow(true); });
        }

        [Fact]
        public void ServerWallPlaysARecordedFileOfItsCameraAndStopsIt()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            try
            {
                Control page;
                var unit = ServerUnitPlaying("300001", "VideoWallRecordNavigationContent", out page);
                // 查询 in the 录像 page: today's files of the unit's camera (cms-data.xml: plan_2, alarm_1)
                App.Run(() => Tool(page, "SearchFile").PerformClick());
                ListView list = App.Run(() => Find<ListView>(page));
                Assert.Equal(new[] { "/record/300001/plan_2.zv", "/record/300001/alarm_1.zv" }, App.Run(() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
                // 上墙回放 of the first file, then 停止回放
                App.Run(() => { list.Items[0].Selected = true; Tool(page, "PlayFile").PerformClick(); });
                Assert.True(App.WaitFor(() => unit.Kind == TORTAVIA.NetView.AddIn.PlayerKind.PlayingFile && unit.VideoFile != null && unit.VideoFile.Name == "/record/300001/plan_2.zv"));
                App.Run(() => Tool(page, "StopFilePlay").PerformClick());
                Assert.True(App.WaitFor(() => unit.Kind == TORTAVIA.NetView.AddIn.PlayerKind.Vacant && unit.VideoFile == null));
            }
            finally
            {
                CloseWallView();
            }
        }

        [Fact]
        public void ServerWallCallsAPresetOfTheCameraOnAnOutput()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            CameraDevice camera = null;
            try
            {
                Control page;
                camera = ServerUnitPlaying("300002", "VideoWallControlNavigationContent", out page).Camera;
                // the 云镜控制 page's preset button lists the camera's presets (cms-data.xml); 大门 takes control and turns it
                ToolStripDropDownButton presets = App.Run(() => (ToolStripDropDownButton)Find<ToolStrip>(page).Items[0]);
                App.Run(() => presets.ShowDropDown());
                Assert.Equal(new[] { "大门", "停车场" }, App.Run(() => presets.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
                App.Run(() => { presets.DropDownItems[0].PerformClick(); presets.HideDropDown(); });
                Assert.True(camera.Captured);
            }
            finally
            {
                if (camera != null) App.Run(() => camera.Release());
                CloseWallView();
            }
        }

        [Fact]
        public void ServerVgaLayoutStartsAndIsLeftThroughTheCms()
        {
            App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined);
            // View / 电视墙监控 at the centre, the wall on the VGA decoder (cms-data.xml), its first screen selected
            App.Run(() => App.Menu("View", "VideoWallPlay").PerformClick());
            TabControl tabs = App.Run(() => Find<TabControl>(View<VideoWallPlay.VideoWallPlayViewContent>()));
            TORTAVIA.NetView.AddIn.ScreenWallUnit unit = App.Run(() =>
            {
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "VGA拼接墙");
                return Find<TORTAVIA.NetView.AddIn.ScreenWallUnitManager>(tabs.SelectedTab).SelectedItem;
            });
            // the VGA items are offered once the CMS has answered GetDecodeState with the decoder's OnWallType
            Assert.True(App.WaitFor(() => unit.DecodeChannel.OutputChannel.DecoderDevice.OnWallType == OnWallType.VGA));
            Func<Func<ToolStripItem, bool>, string> click = which =>
            {
                string shown = null;
                HandleForm(() =>
                {
                    ICSharpCode.Core.MenuService.UpdateStatus(unit.ContextMenuStrip.Items);
                    unit.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Available && which(i)).PerformClick();
                }, f => f.GetType().Name == "MessageBoxForm", f =>
                {
                    shown = (string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f);
                    f.Close();
                });
                return shown;
            };
            string ok = ICSharpCode.Core.ResourceService.GetString("VGAOpration.Success");
            // 按屏上墙, 退出分屏, the 启动上墙 of the layout submenu, 退出分屏; then nothing is left to leave
            try
            {
                Assert.Equal(ok, click(i => i.Name == "StartLayout"));
                Assert.Equal(ok, click(i => i.Name == "EscapeMulti"));
                Assert.Equal(ok, click(i => i.Text == "启动上墙"));
                Assert.Equal(ok, click(i => i.Name == "EscapeMulti"));
                Assert.NotEqual(ok, click(i => i.Name == "EscapeMulti"));
            }
            finally
            {
                CloseWallView();
            }
        }

        [Fact]
        public void LocalWallOutputSplitsIntoFourAndJoinsThroughTheAgency()
        {
            string log = WithLocalDecoder(port =>
            {
                GraphLib.UI.GraphControl graph;
                VideoWallPlay.ScreenShape screen = OpenWallPlay(port, out graph, true);
                // 4画面 in the screen's context menu, 取消多画面 in sub-screen 2's: its channel, then the screen's output
                App.Run(() => ScreenMenu(graph, screen, "Set4Screen"));
                Assert.True(App.WaitFor(() => screen.ChildScreens.Count == 3));
                App.Run(() => ScreenMenu(graph, screen.ChildScreens[0], "UnSetMuilti"));
                Assert.True(App.WaitFor(() => screen.ChildScreens.Count == 0 && graph.Shapes.Count == 4));
            });
            Assert.Contains("BindPuChannels 0", log);
            Assert.Equal(2, log.Split('\n').Count(l => l.Contains("UnBindPuChannel 0")));
        }

        static bool Playing(VideoWallPlay.ScreenShape screen)
        {
            return screen.DecodeChannel != null && screen.DecodeChannel.VideoDecode != null && screen.DecodeChannel.VideoDecode.State == DecodeState.Playing;
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Descendants(TreeNode n)
        {
            return new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(Descendants));
        }
    }
}
