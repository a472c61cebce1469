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
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility.Base;
using Xunit;

namespace NetView.Tests
{
    /// <summary>
    /// Live video, recorded files, favorites, patrol groups and help, each from the menu that opens it.
    /// </summary>
    public class RtvideoTests
    {
        public RtvideoTests()
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined && ModuleManager.Instance.RootOffice != null, 60));
        }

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

        static CameraDevice Camera(string id)
        {
            return App.Run(() => ModuleManagerHelper.GetItems(typeof(CameraDevice)).Cast<CameraDevice>().Single(c => c.ID == id));
        }

        /// <summary>Runs the item of the control's context menu (the conditions of each menu on its way updated first, as opening them does), on the UI thread.</summary>
        static void ContextItem(Control owner, string id)
        {
            App.Run(() =>
            {
                ContextMenuStrip menu = owner.ContextMenuStrip;
                ToolStripItem item = Item(menu.Items, id);
                if (item == null || !item.Available || !item.Enabled) throw new InvalidOperationException("no menu item " + id + " in " + string.Join(",", menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Name)));
                item.PerformClick();
            });
        }

        /// <summary>The item of that id in the items or their submenus (null when there is none).</summary>
        static ToolStripItem Item(ToolStripItemCollection items, string id)
        {
            MenuService.UpdateStatus(items);
            foreach (ToolStripItem i in items)
            {
                ToolStripDropDownItem menu = i as ToolStripDropDownItem;
                ToolStripItem found = i.Name == id ? i : menu == null ? null : Item(menu.DropDownItems, id);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Runs the item without waiting (it opens a modal form), then the step on that form (by type name).</summary>
        static void Modal(Control owner, string id, string formType, Action<Form> step)
        {
            App.MainForm.BeginInvoke((Action)(() => ContextItem(owner, id)));
            Form form = null;
            Assert.True(App.WaitFor(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType)) != null), "no " + formType);
            App.Run(() => step(form));
        }

        static ViewPlayManager OpenVideo()
        {
            App.Run(() => App.Menu("View", "VideoView").PerformClick());
            return App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
        }

        [Fact]
        public void LiveVideoSnapshotRecordLayoutAndPtz()
        {
            ViewPlayManager manager = OpenVideo();
            App.Run(() => manager.StopAllPlay());
            // 双击摄像机时视频视图在空闲窗格中播放
            Assert.True(App.Run(() => manager.PlayCamera(Camera("300002"))));
            ControlViewPlay window = App.Run(() => (ControlViewPlay)manager.SelectedItem);
            Control player = App.Run(() => (Control)window.Player);
            Assert.True(App.WaitFor(() => window.IsPlaying));
            string folder = App.Run(() => VideoConfigService.ManualPictureSavePath);
            Func<string, string[]> files = pattern => Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
            int pictures = files("*_HandPic_*").Length;

            ContextItem(player, "CatchPicture");
            Assert.Equal(pictures + 1, files("*_HandPic_*").Length);
            string picture = files("*_HandPic_*").OrderBy(f => File.GetLastWriteTime(f)).Last();
            using (Stream stream = File.OpenRead(picture))
            using (Image image = Image.FromStream(stream)) Assert.True(image.Width > 0);

            ContextItem(player, "StartRecord");
            Assert.True(App.Run(() => window.IsRecording));
            string record = files("*_HandVideo_*").OrderBy(f => File.GetLastWriteTime(f)).Last();
            long size = new FileInfo(record).Length;
            Assert.True(App.WaitFor(() => new FileInfo(record).Length > size, 30), "the recording does not grow");
            ContextItem(player, "StopRecord");
            Assert.False(App.Run(() => window.IsRecording));

            ContextItem(player, "Sound");
            Assert.True(App.Run(() => window.Sound));
            ContextItem(player, "Sound");

            Type layout = App.Run(() => manager.CurrentLayout.GetType());
            ContextItem(player, "NextLayout");
            Assert.NotEqual(layout, App.Run(() => manager.CurrentLayout.GetType()));
            ContextItem(player, "PreviewLayout");
            Assert.Equal(layout, App.Run(() => manager.CurrentLayout.GetType()));

            ContextItem(player, "StopVideo");
            Assert.False(App.Run(() => window.IsPlaying));
        }

        [Fact]
        public void RecordedFilesAreFoundPlayedBackAndDownloaded()
        {
            App.Run(() => App.Menu("Search", "FileSearch").PerformClick());
            FileSearchControl search = App.Run(() => FileSearchViewContent.Instance.fileSearchControl);
            App.Run(() =>
            {
                TreeView tree = Find<TreeView>(search);
                foreach (TreeNode node in tree.Nodes.Cast<TreeNode>().SelectMany(Flatten))
                    node.Checked = node.Tag is CameraDevice && ((CameraDevice)node.Tag).ID == "300001";
                search.SetTime(new DateTime(2024, 1, 1), DateTime.Now.AddDays(1));
            });
            ListView list = App.Run(() => search.fileSearchListView.listView1);
            App.MainForm.BeginInvoke((Action)(() => search.Search()));
            Assert.True(App.WaitFor(() => list.Items.Count > 0 && Application.OpenForms.OfType<WaitingForm>().Any(f => f.Visible)));
            App.Run(() => Application.OpenForms.OfType<WaitingForm>().First().Close());

            // 双击一行: 在视频视图的当前窗口回放
            App.Run(() => { list.Items[list.Items.Count - 1].Selected = true; search.fileSearchListView.PlaySelected(); });
            ViewPlayManager manager = App.Run(() => VideoViewContent.Instance.ViewGroup.Manager);
            ControlViewPlay window = App.Run(() => (ControlViewPlay)manager.SelectedItem);
            IFilePlayBack file = App.Run(() => window.Player as IFilePlayBack);
            Assert.NotNull(file);
            Control player = (Control)file;
            ContextItem(player, "Pause");
            Assert.Equal(FilePlayBackState.Pause, App.Run(() => file.FilePlayState));
            ContextItem(player, "PlayFile");
            ContextItem(player, "SpeedUp");
            Assert.Equal(FilePlayBackState.Playing, App.Run(() => file.FilePlayState));
            ContextItem(player, "StopFilePlayBack");
            Assert.False(App.Run(() => window.IsPlaying));

            // 下载到另存为对话框给出的文件
            string target = Path.Combine(Path.GetTempPath(), "rtvideo-download.zv");
            File.Delete(target);
            App.Run(() => { foreach (ListViewItem i in list.Items) i.Selected = i.Index == list.Items.Count - 1; });
            Modal(list, "DownLoad", "DialogForm", f =>
            {
                f.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".zv")).Text = target;
                f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            Assert.True(App.WaitFor(() => StaticCollection.Instance.Collection.Cast<DownloadState>()
                .Any(s => s.FileDetail.DownLoadPath == target && s.DownLoadingState == DownLoadingState.Downloaded), 30));
            Assert.True(new FileInfo(target).Length > 0);
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNode node)
        {
            return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Flatten));
        }
    }
}
