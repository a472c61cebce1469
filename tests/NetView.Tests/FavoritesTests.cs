/*
 * Tests favorites groups in the video view's explorer through its context menu, patrolling, and
 * the help view. Modal is the core helper: it posts a context-menu command, waits for the modal
 * form that command opens, matched by type name, and runs a step on it. It also returns a check
 * for whether the command has finished. AddGroup and Delete build on Modal, and every test that
 * creates a group deletes it again, so the favorites file left after logout stays as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FavoriteManager;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// Favorites groups in the video view's explorer, run from the favorites tree's context menu, and the help contents.
    /// </summary>
    public class FavoritesTests
    {
        public FavoritesTests()
        {
            // The second argument raises the wait limit to 60 for the first login.
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined && ModuleManager.Instance.RootOffice != null, 60));
        }

        /// <summary>Runs the item without waiting (it opens a modal form), then the step on that form (by type name); returns whether the item's command has finished.</summary>
        internal static Func<bool> Modal(Control owner, string id, string formType, Action<Form> step)
        {
            bool done = false;
            // Posted with BeginInvoke because the command shows a modal form; done is set only
            // after ContextItem returns, once that form has closed.
            App.MainForm.BeginInvoke((Action)(() => { ContextItem(owner, id); done = true; }));
            Form form = null;
            // form is assigned inside the poll to the first visible open form whose runtime type
            // name matches.
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType)) != null), "no " + formType);
            App.Run(() => step(form));
            // Returned as a closure so callers can poll for the end of the command.
            return () => done;
        }

        static ViewPlayManager OpenVideo()
        {
            App.Run(() => App.Menu("View", "VideoView").PerformClick());
            return App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
        }

        /// <summary>The favorites tree of the video view's explorer, its root selected.</summary>
        static TreeView Favorites()
        {
            OpenVideo();
            return App.Run(() =>
            {
                Explorer explorer = VideoViewContent.Instance.Explorer;
                // The favorites pane is matched by runtime type name among the explorer's view
                // contents.
                TreeView tree = Find<TreeView>(explorer.ViewContentCollection.Single(v => v.GetType().Name == "FavoriteExplorerContent").Control);
                tree.SelectedNode = tree.Nodes[0];
                return tree;
            });
        }

        /// <summary>新建收藏组 under the root, then 添加设备 with the cameras 300001 and 300002; the group is left selected.</summary>
        static TreeNode AddGroup(TreeView tree, string name, bool cameras)
        {
            Modal(tree, "AddFavoriteGroup", "Form", f => { Find<TextBox>(f).Text = name; f.AcceptButton.PerformClick(); });
            Assert.True(App.WaitFor(() => tree.SelectedNode.Text == name));
            TreeNode group = App.Run(() => tree.SelectedNode);
            if (cameras)
            {
                Modal(tree, "AddDevice", "AddFavoriteLinkItemForm", f =>
                {
                    foreach (TreeNode node in Find<TreeView>(f).Nodes.Cast<TreeNode>().SelectMany(Flatten))
                        node.Checked = node.Tag is CameraDevice && ((CameraDevice)node.Tag).ID.CompareTo("300003") < 0;
                    f.AcceptButton.PerformClick();
                });
                // Both cameras arrive as two child nodes of the group.
                Assert.True(App.WaitFor(() => group.Nodes.Count == 2));
            }
            App.Run(() => tree.SelectedNode = group);
            return group;
        }

        /// <summary>删除 on the selected node, answered Yes.</summary>
        static void Delete(TreeView tree, TreeNode group)
        {
            App.Run(() => tree.SelectedNode = group);
            Modal(tree, "Delete", "MessageBoxForm", f => { f.DialogResult = DialogResult.Yes; f.Close(); });
            // A removed node's TreeView is null, which marks the deletion as finished.
            Assert.True(App.WaitFor(() => group.TreeView == null));
        }

        [Fact]
        public void FavoritesGroupRefusesAnEmptyNameAndIsCreatedRenamedAndDeleted()
        {
            TreeView tree = Favorites();
            int groups = App.Run(() => tree.Nodes[0].Nodes.Count);
            // An empty name is submitted, and the unchanged count shows that no group was added.
            Modal(tree, "AddFavoriteGroup", "Form", f => { Find<TextBox>(f).Text = ""; f.AcceptButton.PerformClick(); });
            Assert.Equal(groups, App.Run(() => tree.Nodes[0].Nodes.Count));
            TreeNode group = AddGroup(tree, "fav3组", false);

            // 根组不能删除: 确认后只报错, 其下的组都还在
            App.Run(() => tree.SelectedNode = tree.Nodes[0]);
            Func<bool> done = Modal(tree, "Delete", "MessageBoxForm", f => { f.DialogResult = DialogResult.Yes; f.Close(); });
            // The error box shown after the confirmation is answered OK so the command can finish.
            LoginTests.Answer(DialogResult.OK);
            Assert.True(App.WaitFor(done));
            Assert.Equal(groups + 1, App.Run(() => tree.Nodes[0].Nodes.Count));
            App.Run(() => tree.SelectedNode = group);

            // 重命名: 在树上就地编辑, 输入新名称后回车
            ContextItem(tree, "Rename");
            // EndEdit(false) commits the in-place edit instead of cancelling it.
            App.Run(() => { Find<TextBox>(tree).Text = "fav3改名"; group.EndEdit(false); });
            Assert.Equal("fav3改名", App.Run(() => ((FavoriteGroup)group.Tag).Name));
            Assert.Equal("fav3改名", App.Run(() => group.Text));

            Delete(tree, group);
            Assert.Equal(groups, App.Run(() => tree.Nodes[0].Nodes.Count));
        }

        [Fact]
        public void FavoritesGroupCamerasBrowseInPagesAndStayAfterLoggingInAgain()
        {
            TreeView tree = Favorites();
            TreeNode group = AddGroup(tree, "rtvideo组", true);
            ViewPlayManager manager = OpenVideo();
            // 选中摄像机时右键点组: 菜单打开前组已选中, 是组的菜单
            App.Run(() =>
            {
                tree.SelectedNode = group.Nodes[0];
                MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, group.Bounds.X + 2, group.Bounds.Y + 2, 0);
                // A right-button mouse-down over the group is raised through the protected
                // OnMouseDown while a camera is selected, so the menu that follows must belong to
                // the group.
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { right });
            });
            ContextItem(tree, "BrowseCameras");
            // Browsing must start both of the group's cameras in the first two windows.
            Assert.True(App.Run(() => manager.IsBrowse && manager.Items[0].IsPlaying && manager.Items[1].IsPlaying));
            App.Run(() => manager.StopAllPlay());

            // 注销时保存收藏夹文件, 再次登录时读回
            App.Run(() => ModuleManager.Instance.Logout());
            App.Run(() => ModuleManager.Instance.Login(App.User, App.Password));
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            tree = Favorites();
            // The group is read back after logging in again, and it must come last under the root.
            group = App.Run(() => tree.Nodes[0].Nodes.Cast<TreeNode>().Last());
            Assert.Equal("rtvideo组", App.Run(() => group.Text));
            Assert.Equal(2, App.Run(() => group.Nodes.Count));
            Delete(tree, group);
        }

        [Fact]
        public void PatrollingAFavoritesGroupCyclesItsCamerasInTheSelectedWindow()
        {
            TreeView tree = Favorites();
            TreeNode group = AddGroup(tree, "fav3轮巡", true);
            ViewPlayManager manager = OpenVideo();
            // FlipTime is saved and later set to 1 so the patrol moves on quickly; the finally
            // block restores it.
            int flip = VideoConfigService.FlipTime;
            try
            {
                App.Run(() => { manager.StopAllPlay(); VideoConfigService.FlipTime = 1; });
                ContextItem(tree, "PatrolCameras");
                ControlViewPlay window = null;
                // Returns the ID of the camera the patrol window is showing, or "" when it shows
                // none.
                Func<string> shown = () => App.Run(() => { IViewPlay p = window.Player as IViewPlay; return p == null || p.CameraDevice == null ? "" : p.CameraDevice.ID; });
                Assert.True(App.WaitFor(() => (window = manager.Items.Cast<ControlViewPlay>().FirstOrDefault(i => i.IsPatroling)) != null && shown() != ""));
                string first = shown();
                // 巡回的下一步不销毁打开着的右键菜单
                ContextMenuStrip menu = App.Run(() => ((Control)window.Player).ContextMenuStrip);
                App.Run(() => menu.Show(App.MainForm, 0, 0));
                // The wait allows up to 15 for the patrol to show a different camera while the
                // menu is open.
                Assert.True(App.WaitFor(() => shown() != first, 15), "the patrol does not go on to the next camera");
                Assert.False(App.Run(() => menu.IsDisposed));
                App.Run(() => menu.Close());
                // 巡回中窗口的右键菜单: 停止巡回
                ContextItem(App.Run(() => (Control)window.Player), "StopPatrol");
                Assert.False(App.Run(() => window.IsPatroling));
            }
            finally
            {
                App.Run(() => { VideoConfigService.FlipTime = flip; manager.StopAllPlay(); });
            }
            Delete(tree, group);
        }

        [Fact]
        public void HelpMenuShowsTheHelpContents()
        {
            App.Run(() => App.Menu("Help", "HelpContent").PerformClick());
            IViewContent help = App.Run(() => WorkbenchSingleton.Workbench.ViewContentCollection.Cast<IViewContent>().Single(v => v.GetType().Name == "HelpViewContent"));
            // The help content's file must exist on disk, and its text must mention NetView.
            Assert.True(File.Exists(App.Run(() => ((HtmlHelpControl.HtmlHelpContent)help.Control).FileName)));
            Assert.Contains("NetView", App.Run(() => Find<RichTextBox>(help.Control).Text));
            App.Run(() => help.WorkbenchWindow.CloseWindow(true));
        }
    }
}
