/*
 * Drives the electronic map, the location configuration dialog and the settings dialog through
 * their controls. Protected handlers such as drag, click, hover, key and label edit are reached by
 * reflection, and private fields by name where no public member exposes them. The map tests open
 * office 2 and work with cameras 300001 and 300002 and encoder 2001. Most tests undo their changes
 * in finally blocks: they reset locations and the map path, restore settings and close dialogs
 * left open since a snapshot taken at the start. Region changes are checked against the CMS by a
 * protocol query, not only against the dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenveRix;
using ImageMapControl;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>The electronic map, the location configuration, the searches and the settings dialog.</summary>
    public class RtmapTests
    {
        /// <summary>Waits for a message box, closes it with the given answer and returns its text.</summary>
        static string AnswerMessageBox(DialogResult answer)
        {
            Form box = null;
            Assert.True(App.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)) != null), "no message box");
            return App.Run(() =>
            {
                // Joins the text of every child control and the title, so callers can search the
                // whole message; DialogResult is set before Close so the caller sees the given
                // answer.
                string text = string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)) + " " + box.Text;
                box.DialogResult = answer;
                box.Close();
                return text;
            });
        }

        static ToolStripItem MapTool(MapContainer map, string id)
        {
            // Items[id] gives null when no item has that name, so the NotNull check names the
            // failure; Single expects the map to have exactly one tool strip.
            ToolStripItem item = map.Controls.OfType<ToolStrip>().Single().Items[id];
            Assert.NotNull(item);
            return item;
        }

        static void LoggedIn()
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
        }

        /// <summary>Opens the map (视图 > 电子地图) on office 东区分局 (2) and returns its container.</summary>
        static MapContainer OpenMap(out Office east)
        {
            App.Run(() => App.Menu("View", "EditFlatMap").PerformClick());
            MapContainer map = App.Run(() => ((MapViewControl)FlatMapViewContent.Instance.Control).MapContainer);
            // Items["2"] as Office gives null if that item is not an office.
            Office office = east = App.Run(() => ModuleManager.Instance.RootOffice.Items["2"] as Office);
            App.Run(() => map.Office = office);
            return map;
        }

        /// <summary>Closes what a test opened and left open (dialogs, message boxes) when it failed half way.</summary>
        static void CloseOpened(Form[] before)
        {
            // Closes only visible forms that were absent from the snapshot, and never the main
            // form.
            App.Run(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != App.MainForm && f.Visible && !before.Contains(f)).ToArray()) f.Close(); });
        }

        [Fact]
        public void MapPictureIsChosenCamerasArePlacedSavedLocallyAndToTheServerAndAreThereAfterLoggingInAgain()
        {
            LoggedIn();
            Form[] before = App.Run(() => Application.OpenForms.Cast<Form>().ToArray());
            Office east;
            MapContainer map = OpenMap(out east);
            // The tick count keeps the picture name unique; the blank 400 by 300 bitmap is written
            // to the temp folder as the source file.
            string name = "rtmap" + DateTime.Now.Ticks + ".png", source = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            using (Bitmap bitmap = new Bitmap(400, 300)) bitmap.Save(source);
            // The directory and the name are joined without a separator, so the expected path
            // relies on LocalPictureDirectory ending in one.
            string picture = App.Run(() => PictureFileManager.Instance.LocalPictureDirectory) + name;
            try
            {
                // 编辑, then 选择地图: the file dialog copies the picture into the picture folder
                App.Run(() => MapTool(map, "Edit").PerformClick());
                // Posted, because the file dialog is modal and would block App.Run until it
                // closed.
                App.MainForm.BeginInvoke((MethodInvoker)(() => MapTool(map, "SelectMap").PerformClick()));
                Form dialog = null;
                // The file dialog is recognised by its type name DialogForm.
                Assert.True(App.WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm")) != null), "no file dialog");
                App.Run(() =>
                {
                    // The editable combo box is the file-name field, and the full source path is
                    // typed into it.
                    Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = source;
                    ((IButtonControl)(dialog.AcceptButton ?? Find<Button>(dialog, b => b.Text == "Open"))).PerformClick();
                });
                Assert.True(App.WaitFor(() => !dialog.Visible));
                ImageMapControl.ImageMapControl image = App.Run(() => map.Controls.OfType<ImageMapControl.ImageMapControl>().Single());
                // The picture now exists in the picture folder, so the dialog copied it there.
                Assert.True(System.IO.File.Exists(picture));
                Assert.NotNull(App.Run(() => image.Map));

                // the camera dragged in from the tree, then 保存 (locally and to the server)
                CameraDevice camera = App.Run(() => east.Items["300001"] as CameraDevice);
                App.Run(() =>
                {
                    // Builds the payload a drag from the device tree would carry: the camera's ID
                    // as text.
                    DataObject data = new DataObject(DataFormats.Text, camera.ID);
                    // DragEventArgs takes screen coordinates, so the point inside the map control
                    // is converted first.
                    Point screen = image.PointToScreen(new Point(60, 50));
                    DragEventArgs e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
                    // OnDragEnter must accept the drop with Copy; only then is OnDragDrop raised
                    // to place the camera.
                    typeof(Control).GetMethod("OnDragEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(image, new object[] { e });
                    Assert.Equal(DragDropEffects.Copy, e.Effect);
                    typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(image, new object[] { e });
                    // a file dragged over the map is refused; the camera dragged over it again is too, and keeps one playing handler
                    foreach (DataObject again in new[] { new DataObject(DataFormats.FileDrop, new[] { source }), new DataObject(DataFormats.Text, camera.ID) })
                    {
                        e = new DragEventArgs(again, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
                        typeof(Control).GetMethod("OnDragEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(image, new object[] { e });
                        // Both the file drop and the camera that is already placed are refused,
                        // with the effect left at None.
                        Assert.Equal(DragDropEffects.None, e.Effect);
                    }
                    // Reads the private field behind the PlayingChanged event; exactly one handler
                    // targeting the map shows the drops did not subscribe it twice.
                    Delegate playing = (Delegate)typeof(CameraDevice).GetField("PlayingChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(camera);
                    Assert.Single(playing.GetInvocationList(), d => d.Target == map);
                });
                // Posted through the map, because the save shows a modal message box that
                // AnswerMessageBox then closes.
                App.Run(() => map.BeginInvoke((MethodInvoker)(() => MapTool(map, "Save").PerformClick())));
                AnswerMessageBox(DialogResult.OK);
                Point placed = App.Run(() => camera.Location);
                // Saving gave the camera a non-empty location.
                Assert.NotEqual(Point.Empty, placed);

                // log out and in: the map re-reads the picture and the camera from the server, the local file holds them too
                App.Run(() => ModuleManager.Instance.Logout());
                // Logging out and in again makes the map reload the picture and the cameras from
                // the server.
                App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
                LoggedIn();
                map = OpenMap(out east);
                image = App.Run(() => map.Controls.OfType<ImageMapControl.ImageMapControl>().Single());
                Assert.NotNull(App.Run(() => image.Map));
                // The layer location read from the server must match the saved point within one
                // pixel on each axis.
                Assert.Equal(new PointF(placed.X, placed.Y), App.Run(() => image.Layers.Single(l => (l.LayerInfo as SubItem).ID == "300001").LayerLocation), new PointFComparer());
                // A new OfficeMap loaded from the local file checks, apart from the server, that
                // the picture path and the camera were stored locally too.
                OfficeMap local = App.Run(() => { OfficeMap m = new OfficeMap(east); m.LocalLoad(); return m; });
                Assert.EndsWith(name, local.MapPath);
                Assert.Contains(local.ItemLocation, kv => kv.Key.ID == "300001");
            }
            finally
            {
                CloseOpened(before);
                App.Run(() =>
                {
                    // The camera's location and the office's map path are cleared and saved, so
                    // later tests find office 2 without a map.
                    SubItem camera = east.Items["300001"];
                    camera.Location = Point.Empty;
                    camera.Save();
                    east.MapPath = "";
                    east.Save();
                    // If the view was disposed there is no map to reset, so only the stored data
                    // is restored.
                    if (map.IsDisposed) return;
                    map.Controls.OfType<ImageMapControl.ImageMapControl>().Single().IsEdited = false;
                    map.Editable = false;
                    MapTool(map, "Refresh").PerformClick();
                });
                System.IO.File.Delete(source);
                System.IO.File.Delete(picture);
            }
        }

        /// <summary>Layer points are floats rounded on the way to the server.</summary>
        class PointFComparer : System.Collections.Generic.IEqualityComparer<PointF>
        {
            /// <summary>
            /// Points are equal when both coordinates differ by at most 1; for example (60, 50) and
            /// (60.6, 49.5) are equal.
            /// </summary>
            public bool Equals(PointF a, PointF b) { return Math.Abs(a.X - b.X) <= 1 && Math.Abs(a.Y - b.Y) <= 1; }
            /// <summary>
            /// The hash is constant because the tolerance makes equality non-transitive, and any
            /// other hash could split equal points across buckets.
            /// </summary>
            public int GetHashCode(PointF p) { return 0; }
        }

        [Fact]
        public void CameraOnTheMapPlaysItsVideoAndOpensItsInfo()
        {
            LoggedIn();
            Office east;
            MapContainer map = OpenMap(out east);
            ImageMapControl.ImageMapControl image = App.Run(() => map.Controls.OfType<ImageMapControl.ImageMapControl>().Single());
            CameraDevice camera = App.Run(() => east.Items["300001"] as CameraDevice), second = App.Run(() => east.Items["300002"] as CameraDevice);
            // cameras placed at the server come up as layers of the office's map
            App.Run(() => { camera.Location = new Point(60, 50); camera.Save(); second.Location = new Point(120, 50); second.Save(); MapTool(map, "Refresh").PerformClick(); });
            try
            {
                UCLayer layer = App.Run(() => (UCLayer)image.Layers.Single(l => l.LayerInfo == camera));
                // Handle runs the click, then closes the play form that opens and reports success.
                Assert.True(App.Handle<PlayVideoForm, bool>(() => layer.ContextMenuStrip.Items["PlayVideo"].PerformClick(), f => { f.Close(); return true; }));
                // 播放选中视频: both selected cameras stay selected and play in the video view
                Assert.True(App.WaitFor(() => !camera.IsPlaying));
                // Both layers are selected before PlayAll, so the command sees two cameras.
                App.Run(() => { layer.IsSelected = true; image.Layers.Single(l => l.LayerInfo == second).IsSelected = true; MapTool(map, "PlayAll").PerformClick(); });
                Assert.True(App.WaitFor(() => camera.IsPlaying && second.IsPlaying));
                // Stops every player so the cameras are idle for the info step and the tests that
                // follow.
                App.Run(() => SixteenVideo.SixteenVideoViewContentHelper.Manager.StopAllPlay());
                // The info form opened from the layer must name the camera in its title.
                Assert.True(App.Handle<DeviceView.FrmEditDeviceView, bool>(() => layer.ContextMenuStrip.Items["EditDeviceView"].PerformClick(), f => { f.Close(); return f.Text.Contains(camera.Name); }));
            }
            finally
            {
                // Both locations are cleared and saved, and the map refreshed, so the layers are
                // gone for other tests.
                App.Run(() => { camera.Location = second.Location = Point.Empty; camera.Save(); second.Save(); MapTool(map, "Refresh").PerformClick(); });
            }
        }

        [Fact]
        public void MapPictureServerComesFromTheServerAndDeviceInfoIsKeptThereAndPopsUp()
        {
            LoggedIn();
            Form[] before = App.Run(() => Application.OpenForms.Cast<Form>().ToArray());
            Office east;
            MapContainer map = OpenMap(out east);
            ImageMapControl.ImageMapControl image = App.Run(() => map.Controls.OfType<ImageMapControl.ImageMapControl>().Single());
            ToolStripDropDown popup = null;
            try
            {
                // 图片服务器: the dialog shows the picture server the CMS keeps for the user
                Assert.True(App.WaitFor(() => MapTool(map, "Ftp").Available));
                App.MainForm.BeginInvoke((MethodInvoker)(() => MapTool(map, "Ftp").PerformClick()));
                DeviceView.FrmFTPServerSetting setting = null;
                // The dialog must be modal and visible, which keeps an unrelated hidden instance
                // from matching.
                Assert.True(App.WaitFor(() => (setting = Application.OpenForms.OfType<DeviceView.FrmFTPServerSetting>().FirstOrDefault(f => f.Visible && f.Modal)) != null), "no picture-server dialog");
                // These are the address, port and user the test server keeps for the logged-in
                // user.
                Assert.Equal("127.0.0.1:21 netview", App.Run(() => setting.IP + ":" + setting.Port + " " + setting.User));
                App.Run(() => setting.AcceptButton.PerformClick());

                // 设备信息 of the placed encoder: saved and sent to the picture server, then shown on hover
                UCLayer layer = App.Run(() => (UCLayer)image.Layers.Single(l => (l.LayerInfo as SubItem).ID == "2001"));
                string describe = "rtmap " + DateTime.Now.Ticks;
                App.Handle<DeviceView.FrmEditDeviceView, bool>(() => layer.ContextMenuStrip.Items["EditDeviceView"].PerformClick(), f =>
                {
                    f.Controls.OfType<DeviceView.UCDeviceView>().Single().Describe = describe;
                    f.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == "保存").PerformClick();
                    return true;
                });
                Assert.True(App.WaitFor(() => !Application.OpenForms.OfType<DeviceView.FrmEditDeviceView>().Any(f => f.Visible)));
                // ReadLocal loads the picture-server settings for the current user before any
                // transfer.
                DeviceView.FTPServer ftp = new DeviceView.FTPServer(App.Run(() => ModuleManager.Instance.Context.User.ID));
                Assert.True(ftp.ReadLocal());
                string local = System.IO.Path.Combine(Application.StartupPath, "AddIns/Misc/DeviceView/Devices/2001.xml");
                // The local XML is deleted and downloaded again, so finding the description in it
                // proves the edit reached the picture server.
                System.IO.File.Delete(local);
                Assert.True(ftp.DownLoadFile("2001.xml"));
                Assert.Contains(describe, System.IO.File.ReadAllText(local));

                // OnMouseHover is protected, so it is invoked by reflection to raise the hover
                // that opens the pop-up.
                App.Run(() => typeof(Control).GetMethod("OnMouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(layer, new object[] { EventArgs.Empty }));
                // the pop-up (a drop-down the map keeps) shows the device's description
                object tip = typeof(MapContainer).GetField("deviceToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
                popup = (ToolStripDropDown)tip.GetType().GetField("tsdd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tip);
                Assert.True(App.Run(() => popup.Visible && ((DeviceView.UCDeviceView)((ToolStripControlHost)popup.Items[0]).Control).Describe == describe));
            }
            finally
            {
                // The drop-down is a control, not a form, so CloseOpened would not find it; it is
                // closed here first.
                if (popup != null) App.Run(() => popup.Close());
                CloseOpened(before);
            }
        }

        /// <summary>The names of the regions the CMS keeps under a province ("" for the provinces).</summary>
        static string[] Regions(string provinceId)
        {
            // Queries the CMS for regions under the given province ID; with "" the result holds
            // the provinces.
            TORTAVIA.NetView.Proxy.ProtocolBuilder pb = new TORTAVIA.NetView.Proxy.ProtocolBuilder("50323");
            pb.CreateNode("IE_D_REGION_QUERY").AddAttribute("province_id", provinceId);
            System.Data.DataTable t = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(pb.GetXML()).Tables["IE_D_REGION_QUERY_RES"];
            // A missing result table is read as no regions, so an empty list gives an empty array.
            return t == null ? new string[0] : t.Rows.Cast<System.Data.DataRow>().Select(r => r["region_name"].ToString()).ToArray();
        }

        [Fact]
        public void LocationConfigurationCreatesRenamesAndDeletesAProvinceAndACity()
        {
            LoggedIn();
            string city = "rtmap" + DateTime.Now.Ticks % 100000;
            // The province list is taken before any change; the test ends by comparing it with the
            // list after the province is deleted.
            string[] before = App.Run(() => Regions(""));
            string[] after = App.ClickAndHandle<LocationConfiguration.ConfigurationForm, string[]>(App.Menu("Tools", "LocationConfiguration"), form =>
            {
                TreeView tree = Find<TreeView>(form);
                ListView list = Find<ListView>(form);
                ToolStrip provinceTools = Find<ToolStrip>(form, t => t.Items.ContainsKey("CreateProvince"));
                ToolStrip cityTools = Find<ToolStrip>(form, t => t.Items.ContainsKey("CreateCity"));
                // 新建省份, keeping the name offered
                tree.SelectedNode = tree.Nodes[0];
                ToolbarUpdate(provinceTools);
                provinceTools.Items["CreateProvince"].PerformClick();
                TreeNode node = tree.SelectedNode;
                // EndEdit(false) commits the label edit with the offered name, as pressing Enter
                // would.
                node.EndEdit(false);
                Province province = (Province)node.Tag;
                // The province's list has the new province as its Tag, so the city list now
                // belongs to it.
                Assert.Same(province, list.Tag);
                // 重命名省份: the name typed in the node's edit box is saved
                ToolbarUpdate(provinceTools);
                provinceTools.Items["RenameProvince"].PerformClick();
                // The node's edit box is the TextBox found inside the tree while the label edit is
                // open.
                Find<TextBox>(tree).Text = city + "省";
                node.EndEdit(false);
                Assert.Contains(city + "省", Regions(""));
                // 新建城市 twice in the province's list, each named in its new row: only the newer row stays selected
                Action<int, string> label = (i, name) => typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new LabelEditEventArgs(i, name) });
                for (int i = 0; i < 2; i++)
                {
                    ToolbarUpdate(cityTools);
                    cityTools.Items["CreateCity"].PerformClick();
                    label(i, city + i);
                }
                // The names are sorted ordinally, because no order is assumed for the server's
                // rows.
                Assert.Equal(new[] { city + "0", city + "1" }, Regions(province.ID).OrderBy(n => n, StringComparer.Ordinal));
                // Exactly one province was added to the CMS.
                Assert.Equal(before.Length + 1, Regions("").Length);
                // Only the second row is selected after the second create, so the rename and
                // delete below act on it alone.
                Assert.Equal(new[] { list.Items[1] }, list.SelectedItems.Cast<ListViewItem>());
                // 重命名城市 and 删除城市 act on the selected city alone
                ToolbarUpdate(cityTools);
                cityTools.Items["RenameCity"].PerformClick();
                label(1, city + "市");
                Assert.Equal(new[] { city + "0", city + "市" }, Regions(province.ID).OrderBy(n => n, StringComparer.Ordinal));
                ToolbarUpdate(cityTools);
                cityTools.Items["DeleteCity"].PerformClick();
                Assert.Equal(new[] { city + "0" }, Regions(province.ID));
                // The first city is selected by hand, because deleting the second one leaves
                // nothing selected.
                list.Items[0].Selected = true;
                ToolbarUpdate(cityTools);
                cityTools.Items["DeleteCity"].PerformClick();
                Assert.Empty(list.Items);
                Assert.Empty(Regions(province.ID));
                // 新建城市 with the name erased: the save's refusal is shown and no city is kept
                ToolbarUpdate(cityTools);
                cityTools.Items["CreateCity"].PerformClick();
                string refusal = null;
                // The Enter handler shows the refusal modally and blocks until it closes, so a
                // UI-thread timer closes the box every 100 ms, keeps its title and disposes
                // itself.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null) { refusal = box.Text; box.Close(); closer.Dispose(); }
                };
                closer.Start();
                // The in-place edit box of the new row is reached through the private fields
                // item_control and edit_text_box of the list.
                object items = typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                TextBox edit = (TextBox)items.GetType().GetField("edit_text_box", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(items);
                edit.Text = "";
                // Pressing Enter through OnKeyDown commits the erased name, which sends it to the
                // save.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.Equal("Error", refusal);
                Assert.Empty(Regions(province.ID));
                tree.SelectedNode = node;
                ToolbarUpdate(provinceTools);
                provinceTools.Items["DeleteProvince"].PerformClick();
                // A node removed from its tree has a null TreeView, so the province was deleted
                // from the dialog.
                Assert.Null(node.TreeView);
                string[] left = Regions("");
                // The list is read before the form closes, and the caller checks it equals the one
                // taken at the start.
                form.Close();
                return left;
            });
            Assert.Equal(before, after);
        }

        static void ToolbarUpdate(ToolStrip strip)
        {
            ICSharpCode.Core.ToolbarService.UpdateToolbar(strip);
        }

        static string Dump(TreeNodeCollection nodes)
        {
            // Writes each node as text:checked, with its children in brackets; for example
            // A:True[B:False],C:False.
            return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + ":" + n.Checked + (n.Nodes.Count > 0 ? "[" + Dump(n.Nodes) + "]" : "")));
        }

        static T View<T>() where T : class
        {
            T v = null;
            // Waits for the workbench to show a view content of type T.
            Assert.True(App.WaitFor(() => (v = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.OfType<T>().FirstOrDefault()) != null), "no " + typeof(T).Name);
            return v;
        }

        /// <summary>Opens 系统设置, runs the step on the dialog's page panel (a page is picked by its title) and closes it with OK or Cancel.</summary>
        static void Settings(Action<Func<string, Control>> step, bool ok)
        {
            App.MainForm.BeginInvoke((MethodInvoker)(() => App.Menu("Tools", "Setting").PerformClick()));
            Form form = null;
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SettingForm" && f.Visible)) != null), "no settings dialog");
            App.Run(() =>
            {
                TreeView pages = Find<TreeView>(form);
                step(title =>
                {
                    // Pages are the children of each root node, picked by title; Single throws
                    // unless exactly one page has that title.
                    pages.SelectedNode = pages.Nodes.Cast<TreeNode>().SelectMany(r => r.Nodes.Cast<TreeNode>()).Single(n => n.Text == title);
                    // The dialog's single panel holds the selected page as its first control.
                    return form.Controls.OfType<Panel>().Single().Controls[0];
                });
                (ok ? (IButtonControl)form.AcceptButton : form.CancelButton).PerformClick();
            });
            // The settings form is hidden once OK or Cancel has been handled.
            Assert.True(App.WaitFor(() => !form.Visible));
        }

        [Fact]
        public void SettingsChangeTheLoginPortAndTheAlarmFilterAndCancelChangesNothing()
        {
            LoggedIn();
            App.Run(() => App.Menu("View", "Alarms").PerformClick());
            ListView alarms = App.Run(() => Find<ListView>(View<Alarms.AlarmsViewContent>().Control));
            Assert.True(App.WaitFor(() => alarms.Items.Count > 0));
            // Takes the fault of the first alarm; filtering that fault should hide its rows.
            string fault = App.Run(() => ModuleManager.Instance.Alarms.Cast<Alarm>().First().Fault.Name);
            // True while any cell of the alarm list shows the fault's name.
            Func<bool> shown = () => alarms.Items.Cast<ListViewItem>().SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>()).Any(i => i.Text == fault);
            const string login = "TORTAVIA.Option.Dialog.LoginSetting", filter = "TORTAVIA.NetView.Zxvnms.Alarm.Filter";
            Action<Control, bool> tick = (page, on) =>
            {
                CheckedListBox faults = Find<CheckedListBox>(page);
                // IndexOf gives -1 when the fault is not listed, and SetItemChecked then throws.
                faults.SetItemChecked(faults.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(fault), on);
            };
            try
            {
                // the login page shows the stored server; a new port and a filtered fault are saved
                Settings(page =>
                {
                    Control server = page(login);
                    Assert.Equal("127.0.0.1", Find<TextBox>(server).Text);
                    // The login page starts at the test server's stored address and port 8000.
                    Assert.Equal(8000m, Find<NumericUpDown>(server).Value);
                    Find<NumericUpDown>(server).Value = 8001;
                    tick(page(filter), true);
                }, true);
                // OK saves the port into the property store under the Port key.
                Assert.Equal(8001, App.Run(() => ICSharpCode.Core.PropertyService.Get("Port", 0)));
                // A new login form picks up the saved port.
                Assert.Equal(8001m, App.Run(() => { using (Login.MainForm next = new Login.MainForm()) return Find<NumericUpDown>(next).Value; }));
                // The checked fault is filtered out, so its rows leave the alarm list.
                Assert.True(App.WaitFor(() => !shown()));

                // Cancel keeps both
                Settings(page =>
                {
                    Find<NumericUpDown>(page(login)).Value = 9000;
                    tick(page(filter), false);
                }, false);
                // Cancel leaves the stored port at 8001 and the filter still holding the fault.
                Assert.Equal(8001, App.Run(() => ICSharpCode.Core.PropertyService.Get("Port", 0)));
                Assert.True(App.Run(() => ((AlarmsFilter)ModuleManager.Instance.Alarms.Filter).FaultTypes.Cast<FaultType>().Any(f => f.Name == fault)));
            }
            finally
            {
                // Restores port 8000 and clears the fault from the filter, whatever happened
                // above.
                Settings(page =>
                {
                    Find<NumericUpDown>(page(login)).Value = 8000;
                    tick(page(filter), false);
                }, true);
            }
            // With the filter cleared, the fault's alarms show in the list again.
            Assert.True(App.WaitFor(shown));
        }
    }
}
