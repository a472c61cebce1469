/*
 * Integration tests that drive the running program through the App helpers: every read or change
 * of a control goes through App.Run onto the UI thread, and every wait for something that happens
 * later goes through App.WaitFor's polling. The tests cover the office, device and type pads, the
 * resource manager and its device editors, the sub-item view, the topology and the relation map.
 * All tests share one program instance and its logged-in session, so tests that create devices,
 * change sorting or log out undo it in finally blocks or final steps. The static helpers flatten
 * control trees, tool strip items, tree nodes and property grid rows so that items can be found by
 * name, tag or type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Utility.DefaultEditor;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>Browsing offices and devices, the resource manager, the sub-item view, the topology and the relation map.</summary>
    public class EntitiesTests
    {
        /// <summary>Each test starts once the login has loaded the offices (the program logs in while it starts).</summary>
        public EntitiesTests()
        {
            // xUnit builds a new instance for each test, so this wait runs before every test,
            // polling for up to WaitFor's default 30 seconds until the session is logged in and
            // the office named 东区分局 is loaded.
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined
                && ModuleManagerHelper.GetItems<Office>().Any(o => o.Name == "东区分局")));
        }

        /// <summary>The toolbar or drop-down item of that id in any tool strip under the control (Mono's Find doesn't search drop-downs).</summary>
        static ToolStripItem Item(Control root, string id)
        {
            // Returns null when no tool strip under the root has an item of that name, so a caller
            // that reads Enabled or clicks the result fails with a NullReferenceException.
            return Descendants(root).OfType<ToolStrip>().SelectMany(ts => Items(ts.Items)).FirstOrDefault(i => i.Name == id);
        }

        /// <summary>
        /// Flattens depth first: each item comes before the entries of its own drop-down, and
        /// nesting is followed to any depth.
        /// </summary>
        static ToolStripItem[] Items(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem ? Items(((ToolStripDropDownItem)i).DropDownItems) : new ToolStripItem[0])).ToArray();
        }

        /// <summary>
        /// Lists every control below the root, each before its own children; the root itself is not
        /// included.
        /// </summary>
        static Control[] Descendants(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c))).ToArray();
        }

        /// <summary>
        /// Matches views by the simple runtime type name and returns null while no view of that
        /// type is open, which callers poll for.
        /// </summary>
        static IViewContent View(string typeName)
        {
            return WorkbenchSingleton.Workbench.ViewContentCollection.FirstOrDefault(v => v.GetType().Name == typeName);
        }

        static Office East
        {
            // Looked up again on every read; Single throws when no office, or more than one,
            // carries that name.
            get { return ModuleManagerHelper.GetItems<Office>().Single(o => o.Name == "东区分局"); }
        }

        /// <summary>
        /// Searches only the top-level nodes and their direct children, comparing Tag by reference;
        /// First throws when no node at those two levels holds the object.
        /// </summary>
        static TreeNode NodeOf(TreeView tv, object tag)
        {
            return tv.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).First(n => n.Tag == tag);
        }

        [Fact]
        public void OfficePadNavigatesRefreshesAndCopiesTheOfficeId()
        {
            // The pad's Parent is the search root for Item, because the Up and Back toolbar
            // buttons sit in a tool strip beside the tree rather than under it.
            TreeView tv = App.Run(() => OfficeExplorerPad.Instance.TreeView);
            Control pad = App.Run(() => tv.Parent);
            App.Run(() => tv.SelectedNode = NodeOf(tv, East));
            // Polls, because the toolbar's enabled state is read through repeated UI-thread checks
            // rather than once right after the selection changes.
            Assert.True(App.WaitFor(() => Item(pad, "Up").Enabled), "Up");
            App.Run(() => Item(pad, "Up").PerformClick());
            // Up goes from East to its parent, which this assertion requires to be the root
            // office; Back then has to return to East.
            Assert.Same(ModuleManager.Instance.RootOffice, App.Run(() => tv.SelectedNode.Tag));
            Assert.True(App.WaitFor(() => Item(pad, "Back").Enabled), "Back");
            App.Run(() => Item(pad, "Back").PerformClick());
            Assert.Same(East, App.Run(() => tv.SelectedNode.Tag));

            // 刷新: the loaders run again; nothing already loaded comes twice, and the route's subscribers hear of it.
            int servers = App.Run(() => ModuleManagerHelper.GetItems<PlatformDevice>().Count);
            // The handler keeps overwriting raised, so if the event fires more than once only the
            // route of the last call counts.
            bool raised = false;
            EventHandler<RouteEventArgs> h = (s, e) => raised = e.Route == ModuleManager.Instance.LocalRoute;
            ModuleManager.Instance.RouteDeviceRefrsh += h;
            try
            {
                // The click runs inside App.Run and the assertions right after it do not wait, so
                // they only pass if the handlers have already run when the click returns.
                App.Run(() => tv.ContextMenuStrip.Items["OfficeRefresh"].PerformClick());
            }
            finally
            {
                // Unsubscribing in finally keeps the handler off the shared ModuleManager even
                // when the click throws.
                ModuleManager.Instance.RouteDeviceRefrsh -= h;
            }
            Assert.True(raised, "raised");
            // The same PlatformDevice count before and after shows that the refresh adds no
            // duplicates of items that were already loaded.
            Assert.Equal(servers, App.Run(() => ModuleManagerHelper.GetItems<PlatformDevice>().Count));

            // Only checks that the menu entry can be clicked without throwing; the clipboard
            // contents are not read.
            App.Run(() => tv.ContextMenuStrip.Items["CopyOfficeID"].PerformClick());

            // 注销清空树: 后退和向上都不可用 (不再回到上次登录的局站)
            App.Run(() => { tv.SelectedNode = tv.Nodes[0]; tv.SelectedNode = NodeOf(tv, East); });
            // Selecting the first root and then East gives the pad a previous selection for Back
            // and a parent for Up, so both must be enabled before logging out.
            Assert.True(App.Run(() => Item(pad, "Back").Enabled && Item(pad, "Up").Enabled));
            App.Run(() => ModuleManager.Instance.Logout());
            // After logout both buttons must be disabled, which shows that the navigation history
            // and tree were cleared.
            Assert.False(App.Run(() => Item(pad, "Back").Enabled || Item(pad, "Up").Enabled));
            // Logging back in restores the session that the other tests, sharing this program
            // instance, rely on.
            App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
        }

        /// <summary>
        /// Unlike NodeOf, walks the whole tree at any depth and lists each node before its
        /// children.
        /// </summary>
        static TreeNode[] AllNodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes))).ToArray();
        }

        /// <summary>Whether the device pad shows a device of that id after its 刷新 (the office refresh).</summary>
        static bool InDevicePadAfterRefresh(string id)
        {
            // Uses the device pad's own office refresh, so a true result means the device was
            // loaded again from the server and was not just added locally.
            TreeView tv = App.Run(() => DeviceExplorerPad.Instance.TreeView);
            App.Run(() => tv.SelectedNode = NodeOf(tv, East));
            App.Run(() => tv.ContextMenuStrip.Items["OfficeRefresh"].PerformClick());
            // Matches only SubItem nodes by their ID string, so the result is false for a device
            // that is missing or not yet loaded.
            return App.Run(() => AllNodes(tv.Nodes).Any(n => n.Tag is SubItem && ((SubItem)n.Tag).ID == id));
        }

        [Fact]
        public void ResourceManagerCreatesAndDeletesACamera()
        {
            // Opens the resource manager through the main menu path View then ItemView; the view
            // is created later, hence the poll below.
            App.Run(() => App.Menu("View", "ItemView").PerformClick());
            Assert.True(App.WaitFor(() => View("EntitiesManagerViewContent") != null), "资源管理");
            Control emc = App.Run(() => View("EntitiesManagerViewContent").Control);
            TreeListViewControl list = App.Run(() => Find<TreeListViewControl>(emc));
            TreeListView tlv = App.Run(() => Find<TreeListView>(list));
            // The office tree is found by first locating the OfficeExplorer control by type name,
            // then the first TreeView under it.
            TreeView offices = App.Run(() => Find<TreeView>(Find<Control>(emc, c => c.GetType().Name == "OfficeExplorer")));
            App.Run(() => offices.SelectedNode = NodeOf(offices, East));
            // The list follows the office tree's selection, so this waits until it reports East
            // before reading its rows.
            Assert.True(App.WaitFor(() => list.SelectedOffice == East), "SelectedOffice");

            // With the office's encoder selected, 新建 → 摄像头 links the camera to it; 确定 saves it to the CMS.
            Assert.True(App.WaitFor(() => tlv.Items.Cast<TreeListViewItem>().Any(i => i.Tag is EncoderDevice && ((EncoderDevice)i.Tag).Name == "东区编码器")), "encoder");
            EncoderDevice encoder = App.Run(() => (EncoderDevice)tlv.Items.Cast<TreeListViewItem>().First(i => i.Tag is EncoderDevice && ((EncoderDevice)i.Tag).Name == "东区编码器").Tag);
            // The selected encoder row is what links the new camera to that encoder; without this
            // selection the Same check on EncoderDevice below would fail.
            App.Run(() => tlv.Items.Cast<TreeListViewItem>().Single(i => i.Tag == encoder).Selected = true);
            // Handle posts the click with BeginInvoke so the editor's dialog can open without
            // blocking the test thread, then runs this step on the first visible
            // CameraDeviceEditForm.
            CameraDevice camera = App.Handle<CameraDeviceEditForm, CameraDevice>(() => Item(list, "NewCameraDevice").PerformClick(), form =>
            {
                Find<Button>(form, b => b.Name == "btnOK").PerformClick();
                return (CameraDevice)form.Item;
            });
            // Saving counts as done only when the camera has joined East's items and no camera
            // editor is still visible.
            Assert.True(App.WaitFor(() => East.Items.Contains(camera) && Application.OpenForms.OfType<CameraDeviceEditForm>().All(f => !f.Visible)), "saved");
            // A non-empty ID shows that the saved camera was given an ID.
            Assert.False(string.IsNullOrEmpty(camera.ID));
            Assert.Same(encoder, camera.EncoderDevice);
            Assert.True(InDevicePadAfterRefresh(camera.ID), "in the tree");

            // 删除, confirmed.
            // The camera's row hangs under its encoder's.
            App.Run(() => tlv.Items.Cast<TreeListViewItem>().Single(i => i.Tag == encoder).Items.Cast<TreeListViewItem>().Single(i => i.Tag == camera).Selected = true);
            // Showing the context menu first lets its entries compute their enabled state before
            // the check; it is closed again before the click.
            ContextMenuStrip menu = App.Run(() => tlv.ContextMenuStrip);
            App.Run(() => menu.Show(tlv, 0, 0));
            ToolStripItem delete = App.Run(() => Items(menu.Items).Single(i => i.Name == "DeleteBaseItemProperty"));
            Assert.True(App.Run(() => delete.Enabled), "删除");
            App.Run(() => menu.Close());
            // The click is posted with BeginInvoke because it opens a confirmation box; a direct
            // Invoke would not return while the box was open.
            App.Run(() => tlv.BeginInvoke((MethodInvoker)(() => delete.PerformClick())));
            Assert.True(App.WaitFor(() => App.OpenForms("MessageBoxForm").Length > 0), "confirmation");
            // Mono's message box buttons carry no DialogResult: answer Yes as the Yes button does.
            App.Run(() => App.OpenForms("MessageBoxForm")[0].DialogResult = DialogResult.Yes);
            // Waits for both the removal from East's items and the closing of the box, so the tree
            // check after it does not run while the delete is still in progress.
            Assert.True(App.WaitFor(() => !East.Items.Contains(camera) && App.OpenForms("MessageBoxForm").Length == 0), "deleted");
            Assert.False(InDevicePadAfterRefresh(camera.ID), "gone from the tree");
        }

        [Fact]
        public void SelectingAnOfficeListsItsItemsInTheSubItemView()
        {
            TreeView tv = App.Run(() => OfficeExplorerPad.Instance.TreeView);
            App.Run(() => tv.SelectedNode = NodeOf(tv, East));
            // Selecting an office in the pad makes the sub-item view show it, so this polls until
            // the view exists and its Owner is East.
            Assert.True(App.WaitFor(() => SubItemViewContent.Instance != null && SubItemViewContent.Instance.Owner == East));
            Control view = App.Run(() => SubItemViewContent.Instance.Control);
            Assert.True(App.WaitFor(() => Find<ListView>(view).Items.Cast<ListViewItem>().Any(i => i.Tag is EncoderDevice)));
            // The 新建 drop-down's entries follow the owner when it opens.
            ToolStripDropDownItem create = App.Run(() => (ToolStripDropDownItem)Item(view, "CreateSubItem"));
            // The drop-down's entries only update when it opens; hiding it in finally keeps an
            // open drop-down from affecting later steps even if the assertion fails.
            App.Run(() => create.ShowDropDown());
            try
            {
                Assert.True(App.Run(() => create.DropDownItems["NewEncoderDevice"].Enabled), "NewEncoderDevice");
            }
            finally
            {
                App.Run(() => create.HideDropDown());
            }

            // With the encoder's row selected, 新建 → 摄像头 links the camera to it before the editor saves it.
            ListView lv = App.Run(() => Find<ListView>(view));
            // Selecting the first encoder row is what gives the new camera its encoder, as the
            // assertion on EncoderDevice below checks.
            App.Run(() => lv.Items.Cast<ListViewItem>().First(i => i.Tag is EncoderDevice).Selected = true);
            EncoderDevice encoder = App.Run(() => (EncoderDevice)lv.SelectedItems[0].Tag);
            CameraDevice camera = App.Handle<CameraDeviceEditForm, CameraDevice>(() => create.DropDownItems["NewCameraDevice"].PerformClick(), form =>
            {
                Find<Button>(form, b => b.Name == "btnOK").PerformClick();
                return (CameraDevice)form.Item;
            });
            try
            {
                // A camera that is no longer IsNew has been saved; the editor must also be hidden.
                Assert.True(App.WaitFor(() => !camera.IsNew && Application.OpenForms.OfType<CameraDeviceEditForm>().All(f => !f.Visible)), "saved");
                Assert.Same(encoder, camera.EncoderDevice);
            }
            finally
            {
                // Deleting in finally removes the camera even when an assertion failed, so later
                // tests see the same set of devices.
                App.Run(() => camera.Delete());
            }

            // The platform servers (registered as PlatformDevice) are listed with the head office's items.
            App.Run(() => tv.SelectedNode = NodeOf(tv, ModuleManager.Instance.RootOffice));
            // Switching the owner to the root office must make the list show InputServer rows.
            Assert.True(App.WaitFor(() => lv.Items.Cast<ListViewItem>().Any(i => i.Tag is InputServer)), "servers");
        }

        /// <summary>
        /// Flattens property grid rows below a row, each row before its children; the starting row
        /// is not included.
        /// </summary>
        static GridItem[] GridItems(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(g => new[] { g }.Concat(GridItems(g))).ToArray();
        }

        /// <summary>Opens the resource manager (View / 资源管理) and waits until its list shows an office.</summary>
        static TreeListViewControl OpenResourceManager()
        {
            App.Run(() => App.Menu("View", "ItemView").PerformClick());
            Assert.True(App.WaitFor(() => View("EntitiesManagerViewContent") != null), "资源管理");
            TreeListViewControl list = App.Run(() => Find<TreeListViewControl>(View("EntitiesManagerViewContent").Control));
            // Returns only once the list reports a selected office, so callers can click its
            // toolbar items straight away.
            Assert.True(App.WaitFor(() => list.SelectedOffice != null), "SelectedOffice");
            return list;
        }

        /// <summary>The row of the property in the editor's grid.</summary>
        static GridItem Property(Form form, string property)
        {
            // Climbs from the selected row to the grid's root so that every category and nested
            // row is searched; Single throws unless exactly one row has a descriptor of that name.
            GridItem root = Find<PropertyGrid>(form).SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return GridItems(root).Single(g => g.PropertyDescriptor != null && g.PropertyDescriptor.Name == property);
        }

        /// <summary>Opens the property's list in the editor's grid (as its ▾ does) and takes its first value with Enter; false when the list could not be focused.</summary>
        static bool PickFirst(Form form, string property)
        {
            // Selects the row and finds the grid's internal PropertyGridView by type name, both on
            // the UI thread.
            Control view = App.Run(() =>
            {
                Property(form, property).Select();
                return Find<Control>(form, c => c.GetType().Name == "PropertyGridView");
            });
            // DropDownEdit is a non-public method called by reflection; it is posted with
            // BeginInvoke so the test thread goes on to poll for the list instead of waiting on
            // the call.
            App.MainForm.BeginInvoke((Action)(() => view.GetType().GetMethod("DropDownEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null)));
            ListBox box = null;
            // The list appears as a ListBox in a visible form owned by the editor form; the first
            // visible owned form that holds one is used.
            Assert.True(App.WaitFor(() => (box = form.OwnedForms.Where(f => f.Visible).Select(f => Find<ListBox>(f)).FirstOrDefault()) != null), "no list");
            return App.Run(() =>
            {
                // Focusability is recorded before the pick and is what the method returns; the
                // pick itself is made either way.
                bool focusable = box.CanFocus;
                box.SelectedIndex = 0;
                // The protected OnKeyDown is called by reflection with Enter, which takes the
                // selected first entry as the property's value.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                return focusable;
            });
        }

        [Fact]
        public void ResourceManagerCreatesADecoderOnATvsServer()
        {
            TreeListViewControl list = OpenResourceManager();
            // 新建 → 解码器 twice, the first cancelled: each time the type is taken from its list (Mono had left the second's disabled)
            DecoderDeviceEditForm form = null;
            // Two runs: the second opens a new editor after cancelling the first, so the type list
            // is checked again in a freshly opened editor.
            for (int run = 0; run < 2; run++)
            {
                if (form != null)
                {
                    App.Run(() => Find<Button>(form, b => b.Name == "btnCancel").PerformClick());
                    Assert.True(App.WaitFor(() => !form.Visible));
                }
                form = App.Handle<DecoderDeviceEditForm, DecoderDeviceEditForm>(() => Item(list, "NewDecoderDevice").PerformClick(), f => f);
                // The type list must be focusable on each run; the run number in the message shows
                // which run failed.
                Assert.True(PickFirst(form, "DeviceType"), "the type list takes no pick, run " + run);
            }
            // The editor offers the CMS's TVS servers for its TVSServer property.
            DecoderDevice decoder = App.Run(() =>
            {
                DecoderDevice d = (DecoderDevice)form.Item;
                GridItem server = Property(form, "TVSServer");
                // The server is picked from the converter's offered values; Single requires
                // exactly one TVSServer to be offered, and the value is set through the descriptor
                // as the grid itself would set it.
                server.PropertyDescriptor.SetValue(d, server.PropertyDescriptor.Converter.GetStandardValues((ITypeDescriptorContext)server).Cast<TVSServer>().Single());
                d.IP = "127.0.0.9";
                Find<Button>(form, b => b.Name == "btnOK").PerformClick();
                return d;
            });
            try
            {
                Assert.True(App.WaitFor(() => !decoder.IsNew && Application.OpenForms.OfType<DecoderDeviceEditForm>().All(f => !f.Visible)), "saved");
                // The saved decoder must keep the single offered server, which is expected to have
                // the ID 1005.
                Assert.Equal("1005", decoder.TVSServer.ID);
            }
            finally
            {
                // Deleting in finally removes the decoder even if the save check failed.
                App.Run(() => decoder.Delete());
            }
        }

        [Fact]
        public void ResourceManagerCreatesAnEncoderOfATypeItsMakerIncludes()
        {
            TreeListViewControl list = OpenResourceManager();
            EncoderDeviceEditForm form = App.Handle<EncoderDeviceEditForm, EncoderDeviceEditForm>(() => Item(list, "NewEncoderDevice").PerformClick(), f => f);
            // 新建 → 编码器: each type its list offers is kept (the maker is left at its first), and the encoder is saved
            EncoderDevice encoder = App.Run(() =>
            {
                EncoderDevice d = (EncoderDevice)form.Item;
                GridItem type = Property(form, "DeviceType");
                // Sets each type the converter offers in turn and checks that the encoder keeps
                // that same instance; after the loop the last offered type stays set.
                foreach (EncoderDevice.EncoderDeviceType t in type.PropertyDescriptor.Converter.GetStandardValues((ITypeDescriptorContext)type))
                {
                    type.PropertyDescriptor.SetValue(d, t);
                    Assert.Same(t, d.DeviceType);
                }
                d.Name = "新编码器";
                d.IP = "127.0.0.8";
                Find<Button>(form, b => b.Name == "btnOK").PerformClick();
                return d;
            });
            try
            {
                Assert.True(App.WaitFor(() => !encoder.IsNew && Application.OpenForms.OfType<EncoderDeviceEditForm>().All(f => !f.Visible)), "saved");
            }
            finally
            {
                // Deleting in finally removes the encoder even if the save check failed.
                App.Run(() => encoder.Delete());
            }
        }

        [Fact]
        public void ARefusedUserSaveCarriesTheServersCode()
        {
            // A new user named like an existing one: the CMS refuses it, and the refusal's code is raised.
            TORTAVIAException e = App.Run(() =>
            {
                // The user is created and given East as ParentOffice through reflection and named
                // like an existing user, so the server refuses the save.
                PlatformUser u = (PlatformUser)Activator.CreateInstance(typeof(PlatformUser));
                typeof(PlatformUser).GetProperty("ParentOffice").SetValue(u, East);
                u.Name = "operator";
                try
                {
                    // A successful save returns null, which makes the NotNull check fail.
                    u.Save();
                    return null;
                }
                catch (TORTAVIAException ex)
                {
                    return ex;
                }
            });
            Assert.NotNull(e);
            // The exception must carry the server's code for this refusal, not a generic or zero
            // code.
            Assert.Equal(-536861920, e.ExceptionID);
        }

        [Fact]
        public void TopologyShowsAnOfficeAndZooms()
        {
            // Opens the topology view through the View menu; the steps below read the view without
            // first waiting for it.
            App.Run(() => App.Menu("View", "TopoGraphic").PerformClick());
            Control topo = App.Run(() => View("TopographicViewContent").Control);
            TopographicView graph = App.Run(() => Find<TopographicView>(topo));
            TreeView devices = App.Run(() => Find<TreeView>(Find<Control>(topo, c => c.GetType().Name == "DevicesExplorer")));
            App.Run(() => devices.SelectedNode = NodeOf(devices, East));
            // SaveToBitmap becoming enabled is taken as the sign that an office is now shown.
            Assert.True(App.WaitFor(() => Item(topo, "SaveToBitmap").Enabled));
            // IsDeviceNull holds, with IsNull left at its default true, only while no office is shown
            Assert.False(App.Run(() => new ICSharpCode.Core.Condition("IsDeviceNull", new ICSharpCode.Core.Properties()).IsValid(graph)));
            // Zoom is a non-public instance property, so it is read by reflection.
            PropertyInfo zoom = typeof(TopographicView).GetProperty("Zoom", BindingFlags.NonPublic | BindingFlags.Instance);
            int before = App.Run(() => (int)zoom.GetValue(graph));
            App.Run(() => Item(topo, "ZoomIn").PerformClick());
            // Each ZoomIn adds 10 and ZoomOut takes it back, so a start of 100 gives 110 and then
            // 100 again.
            Assert.Equal(before + 10, App.Run(() => (int)zoom.GetValue(graph)));
            App.Run(() => Item(topo, "ZoomOut").PerformClick());
            Assert.Equal(before, App.Run(() => (int)zoom.GetValue(graph)));
        }

        [Fact]
        public void DeviceRelationMapShowsEncodersWithTheirCameras()
        {
            App.Run(() => App.Menu("View", "ShowDeviceRelation").PerformClick());
            Assert.True(App.WaitFor(() => View("DeviceRelationMapViewContent") != null));
            TreeView tv = App.Run(() => Find<TreeView>(View("DeviceRelationMapViewContent").Control));
            // Needs a top-level node named for the encoder with a child node named for its camera,
            // i.e. cameras appear under their encoder.
            Assert.True(App.Run(() => tv.Nodes.Cast<TreeNode>().Any(n => n.Text == "东区编码器" && n.Nodes.Cast<TreeNode>().Any(c => c.Text == "东区1号摄像机"))));
        }
            /// <summary>
            /// Checks that the type pad switches between type and office navigation and that its
            /// type filter hides and restores encoders.
            /// </summary>
            [Fact]
        public void TypePadNavigatesByOfficeOrTypeAndFiltersTypes()
        {
            // The pad type is loaded by its full name from the assembly that holds
            // OfficeExplorerPad; GetType returns null if no type has that name.
            Type padType = typeof(OfficeExplorerPad).Assembly.GetType("TORTAVIA.NetView.AddIn.Pads.ItemTypeBrower.ItemTypeExplorerPad");
            // Reads the pad's static Instance and then its TreeView by reflection, on the UI
            // thread.
            TreeView tv = App.Run(() => (TreeView)padType.GetProperty("TreeView").GetValue(padType.GetProperty("Instance").GetValue(null)));
            Control pad = App.Run(() => tv.Parent);
            // Searches the whole tree, and is only ever called inside App.Run so it reads the
            // nodes on the UI thread.
            Func<bool> encoderShown = () => AllNodes(tv.Nodes).Any(n => n.Tag is EncoderDevice);
            // In the default type view, the first root's children are tagged with item types, one
            // of them EncoderDevice.
            Assert.True(App.Run(() => tv.Nodes[0].Nodes.Cast<TreeNode>().Any(n => (Type)n.Tag == typeof(EncoderDevice))), "type view");
            App.Run(() => Item(pad, "OfficeNavigation").PerformClick());
            try
            {
                Assert.True(App.Run(() => tv.Nodes[0].Tag == ModuleManager.Instance.RootOffice && encoderShown()), "office view");
                // 过滤: unticking the encoders drops them from the tree; ticking them brings them back
                ToolStripMenuItem encoders = App.Run(() => ((ToolStripDropDownItem)Item(pad, "Filter")).DropDownItems.OfType<ToolStripMenuItem>().Single(i => (Type)i.Tag == typeof(EncoderDevice)));
                // Each click toggles the entry, so the first click clears the check and hides
                // encoders and the second restores both.
                App.Run(() => encoders.PerformClick());
                Assert.False(App.Run(() => encoders.Checked || encoderShown()), "filtered");
                App.Run(() => encoders.PerformClick());
                Assert.True(App.Run(() => encoders.Checked && encoderShown()), "unfiltered");
            }
            finally
            {
                // Switching back to type navigation in finally leaves the pad in type view for the
                // other tests even if a check failed.
                App.Run(() => Item(pad, "TypeNavigation").PerformClick());
            }
            Assert.Equal("所有类型", App.Run(() => tv.Nodes[0].Text));
        }

        /// <summary>Clicks the sort of that kind in the device pad's context menu (its entries are built when it opens).</summary>
        static void SortBy(TreeView tv, string kind)
        {
            App.Run(() =>
            {
                // Opening the menu builds its sort entries; the entry is taken, the menu closed,
                // and only then clicked.
                tv.ContextMenuStrip.Show(tv, 0, 0);
                // Matches by the runtime type name of the entry's Tag; Single throws unless
                // exactly one entry has a Tag of that type.
                ToolStripItem item = Items(tv.ContextMenuStrip.Items).Single(i => i.Tag != null && i.Tag.GetType().Name == kind);
                tv.ContextMenuStrip.Close();
                item.PerformClick();
            });
        }

        [Fact]
        public void DevicePadClassifiesAndSortsItsTree()
        {
            TreeView tv = App.Run(() => DeviceExplorerPad.Instance.TreeView);
            Control pad = App.Run(() => tv.Parent);
            // 分类: the input-server tree, then back to the office tree
            App.Run(() => Item(pad, "Input").PerformClick());
            // After Input, every root must be an InputServer and encoders must appear somewhere
            // below them.
            Assert.True(App.Run(() => tv.Nodes.Cast<TreeNode>().All(n => n.Tag is InputServer) && AllNodes(tv.Nodes).Any(n => n.Tag is EncoderDevice)), "input tree");
            // OldStyle goes back to the office tree, where the encoder node is then looked up by
            // its text.
            App.Run(() => Item(pad, "OldStyle").PerformClick());
            App.Run(() => tv.SelectedNode = NodeOf(tv, East));
            TreeNode encoder = App.Run(() => AllNodes(tv.Nodes).First(n => n.Text == "东区编码器"));
            // Reads the encoder's child texts afresh on each call, so each call sees the order
            // after the latest sort.
            Func<string[]> order = () => App.Run(() => encoder.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            try
            {
                SortBy(tv, "NameSort");
                // After a name sort the children must already be in current-culture text order.
                Assert.Equal(order().OrderBy(t => t, StringComparer.CurrentCulture).ToArray(), order());

                // 设备顺序: the encoder's last device moved up to the top, then the user's own order
                string last = order().Last();
                App.ClickAndHandle<TreeViewSorting.SortTree, bool>(App.Run(() => (ToolStripItem)tv.ContextMenuStrip.Items["SetTree"]), f =>
                {
                    ListBox list = f.Controls.OfType<ListBox>().Single();
                    // Dialog entries show a name followed by a space and an opening parenthesis;
                    // FindIndex returns -1 if none matches, and then the loop moves nothing.
                    list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith(last + " ("));
                    Button up = f.Controls.OfType<Button>().Single(b => b.Text == "上移");
                    while (list.SelectedIndex > 0) up.PerformClick();
                    f.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                    return true;
                });
                SortBy(tv, "CustomerSort");
                // Under the custom sort, the device that was moved up must now be the encoder's
                // first child.
                Assert.Equal(last, order()[0]);
            }
            finally
            {
                // Restoring the default sort and saving an empty device sequence in finally keeps
                // the custom order from affecting other tests.
                SortBy(tv, "DefaultSort");
                App.Run(() => TreeViewSorting.DeviceSequence.Instance.Save(new string[0]));
            }
        }
    }
}
