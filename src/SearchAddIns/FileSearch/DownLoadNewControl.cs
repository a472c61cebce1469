/*
 * Shows the process-wide download queue as a list, one row per DownloadState, and runs the
 * download commands on the selected rows. Rows are added and removed in response to the queue's
 * ItemChangeEvent, while a one-second timer rewrites every row from its task and re-evaluates the
 * tool bar. DownloadConfigure edits the queue's concurrent download limit and saves it under
 * DownLoadMaxKey, which StaticCollection reads when it is created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.UI;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 下载任务列表：显示共用下载队列（StaticCollection）中的任务和它们的进度，每行的 Tag 是它的
    /// DownloadState。工具栏和右键菜单的命令以本控件为 Owner。
    /// </summary>
    public class DownLoadNewControl : UserControl
    {
        public const string ToolBarPath = "/Zxvnms/Workbench/FileSearch/DownLoad/ToolBars/Standard";
        public const string ContextMenuPath = "/Zxvnms/Workbench/FileSearch/DownLoad/ContextMenu/Standard";

        private ListView listView = new ListView();
        private ToolStrip toolStrip;
        private Timer timer = new Timer();

        public DownLoadNewControl()
        {
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.GridLines = true;
            listView.HideSelection = false;
            // Seven columns; AddItem and UpdateItem address them by index in this order.
            foreach (string column in new string[] { "文件名", "摄像机", "状态", "进度", "速度(KB/s)", "剩余时间", "保存位置" })
            {
                listView.Columns.Add(column, 100);
            }
            listView.ContextMenuStrip = MenuService.CreateContextMenu(this, ContextMenuPath);
            listView.SelectedIndexChanged += delegate { ToolbarService.UpdateToolbar(toolStrip); };
            // The fill list is added before the top tool strip, so the strip docks first and the
            // list takes the remaining space.
            Controls.Add(listView);
            toolStrip = ToolbarService.CreateToolStrip(this, ToolBarPath);
            toolStrip.Dock = DockStyle.Top;
            Controls.Add(toolStrip);

            // Tasks already queued are listed first, and later additions arrive through the event
            // subscribed next.
            foreach (DownloadState state in Collection)
            {
                AddItem(state);
            }
            Collection.ItemChangeEvent += new EventHandler<DownLoadCollection.ItemChangeEventArgs>(Collection_ItemChangeEvent);
            // 进度由播放器事件更新到任务上，这里定时刷新显示
            timer.Interval = 1000;
            // Each tick rewrites every row, so displayed progress can lag a task by up to one
            // second.
            timer.Tick += delegate { RefreshItems(); };
            timer.Start();
        }

        private DownLoadCollection Collection
        {
            // Always returns the shared queue, so every instance of this control shows and acts on
            // the same tasks.
            get { return StaticCollection.Instance.Collection; }
        }

        public ListView ListView
        {
            get { return listView; }
        }

        #region 列表
        void Collection_ItemChangeEvent(object sender, DownLoadCollection.ItemChangeEventArgs e)
        {
            if (e.ItemChange == ItemChange.ItemAdd)
            {
                AddItem(e.DownloadState);
            }
            else
            {
                // Any change other than ItemAdd removes the first row whose Tag is that same state
                // object.
                foreach (ListViewItem item in listView.Items)
                {
                    if (item.Tag == e.DownloadState)
                    {
                        item.Remove();
                        break;
                    }
                }
            }
            ToolbarService.UpdateToolbar(toolStrip);
        }

        private void AddItem(DownloadState state)
        {
            ListViewItem item = new ListViewItem(state.FileDetail.FileName);
            for (int i = 1; i < listView.Columns.Count; i++)
            {
                // Adds blank subitems for columns 1 to 6 so that UpdateItem can set them by index.
                item.SubItems.Add("");
            }
            // Tag is set before UpdateItem because UpdateItem reads the state from it.
            item.Tag = state;
            listView.Items.Add(item);
            UpdateItem(item);
        }

        private void UpdateItem(ListViewItem item)
        {
            DownloadState state = item.Tag as DownloadState;
            RealTimeState detail = state.RealTimeDetail;
            item.SubItems[1].Text = state.FileDetail.Camera == null ? "" : state.FileDetail.Camera.Name;
            item.SubItems[2].Text = StateText(state.DownLoadingState);
            double percent;
            // Parsed with the invariant culture. A value that cannot be parsed leaves percent at
            // 0.
            double.TryParse(detail.Percent, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percent);
            // 播放器报告 0~1 或 0~100 的进度
            item.SubItems[3].Text = (percent <= 1 ? percent * 100 : percent).ToString("0") + "%";
            item.SubItems[4].Text = detail.Speed.ToString("0.0");
            item.SubItems[5].Text = detail.NeedingTime.ToString();
            item.SubItems[6].Text = state.FileDetail.DownLoadPath;
        }

        private static string StateText(DownLoadingState state)
        {
            switch (state)
            {
                case DownLoadingState.WaitingDownload:
                    return "等待";
                case DownLoadingState.Downloading:
                    return "下载中";
                case DownLoadingState.Downloaded:
                    return "已完成";
                default:
                    // Stop and any unlisted state show as paused.
                    return "暂停";
            }
        }

        private void RefreshItems()
        {
            foreach (ListViewItem item in listView.Items)
            {
                UpdateItem(item);
            }
            ToolbarService.UpdateToolbar(toolStrip);
        }

        private List<DownloadState> SelectedStates
        {
            get
            {
                List<DownloadState> states = new List<DownloadState>();
                // Returns the selected rows in list order, taken from their Tags.
                foreach (ListViewItem item in listView.SelectedItems)
                {
                    states.Add(item.Tag as DownloadState);
                }
                return states;
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 继续下载选中的任务
        /// </summary>
        public void Start()
        {
            foreach (DownloadState state in SelectedStates)
            {
                Collection.Download(state);
            }
            // Refreshes the list immediately instead of waiting for the next tick.
            RefreshItems();
        }

        /// <summary>
        /// 暂停选中的任务
        /// </summary>
        public void Stop()
        {
            foreach (DownloadState state in SelectedStates)
            {
                Collection.Stop(state);
            }
            RefreshItems();
        }

        public void StartAll()
        {
            Collection.StartAll();
            RefreshItems();
        }

        public void StopAll()
        {
            Collection.StopAll();
            RefreshItems();
        }

        /// <summary>
        /// 删除选中的任务（已下载的文件保留）
        /// </summary>
        public void Delete()
        {
            // With nothing selected, this returns without asking. Rows are not removed here: the
            // list drops a row only when the queue raises a non-add change for that state.
            if (listView.SelectedItems.Count == 0 || !MessageService.AskQuestion("确定删除选中的下载任务吗?"))
            {
                return;
            }
            foreach (DownloadState state in SelectedStates)
            {
                Collection.Delete(state);
            }
        }

        /// <summary>
        /// 在视频视图的当前窗口播放第一个选中的已下载文件
        /// </summary>
        public void PlayFile()
        {
            // Skips tasks that are unfinished or whose file no longer exists on disk.
            foreach (DownloadState state in SelectedStates)
            {
                if (state.DownLoadingState != DownLoadingState.Downloaded || !File.Exists(state.FileDetail.DownLoadPath))
                {
                    continue;
                }
                VideoFile video = new VideoFile(state.FileDetail.Camera, state.FileDetail.DownLoadPath,
                    FileStorePostion.OtherPosition, (int)new FileInfo(state.FileDetail.DownLoadPath).Length);
                // Opens the video view, then plays in its selected play window or, failing that,
                // in its first one.
                SixteenVideoViewContentHelper.Open();
                ViewPlayManager manager = SixteenVideoViewContentHelper.Manager;
                ControlViewPlay viewPlay = manager.SelectedItem as ControlViewPlay;
                if (viewPlay == null && manager.Items.Count > 0)
                {
                    viewPlay = manager.Items[0];
                }
                if (viewPlay != null)
                {
                    viewPlay.PlayFile(video);
                }
                // Only the first playable file is handled, even when no play window was found.
                return;
            }
        }

        /// <summary>
        /// 录像格式转换由播放器组件提供，本机的播放器没有转换功能
        /// </summary>
        public void TransAvi()
        {
            MessageService.ShowMessage("本机的播放器组件不支持录像文件转换为AVI格式");
        }

        /// <summary>
        /// 打开第一个选中任务的保存目录
        /// </summary>
        public void OpenDirectory()
        {
            List<DownloadState> states = SelectedStates;
            if (states.Count == 0)
            {
                return;
            }
            // Backslashes become the platform separator, and a relative path resolves against the
            // current directory before the folder is taken.
            string directory = Path.GetDirectoryName(Path.GetFullPath(states[0].FileDetail.DownLoadPath.Replace('\\', Path.DirectorySeparatorChar)));
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(directory);
                info.UseShellExecute = true;
                // Running a folder path through the shell opens it in the system file browser.
                Process.Start(info);
            }
            catch (Exception ex)
            {
                // On failure the warning is logged and the path is still shown to the user.
                LoggingService.Warn("打开目录失败", ex);
                MessageService.ShowMessage(directory);
            }
        }

        /// <summary>
        /// 按列表顺序把选中的已下载文件首尾相接合并成一个文件
        /// </summary>
        public void MergeFile()
        {
            List<string> files = new List<string>();
            // Walks all rows in list order, so files are joined in the order shown, not the order
            // they were selected.
            foreach (ListViewItem item in listView.Items)
            {
                DownloadState state = item.Tag as DownloadState;
                if (item.Selected && state.DownLoadingState == DownLoadingState.Downloaded && File.Exists(state.FileDetail.DownLoadPath))
                {
                    files.Add(state.FileDetail.DownLoadPath);
                }
            }
            // With fewer than two usable files, a message appears and no dialog opens.
            if (files.Count < 2)
            {
                MessageService.ShowMessage("请选择至少两个已下载的文件");
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "ZV(*.zv)|*.zv";
                // The default name is the first file's name plus _merge.zv.
                dialog.FileName = Path.GetFileNameWithoutExtension(files[0]) + "_merge.zv";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // File.Create overwrites an existing file, and each input is then appended byte
                // for byte.
                using (FileStream output = File.Create(dialog.FileName))
                {
                    foreach (string file in files)
                    {
                        using (FileStream input = File.OpenRead(file))
                        {
                            input.CopyTo(output);
                        }
                    }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The queue outlives this control, so the handler is removed; otherwise the queue
            // would keep calling into a disposed list.
            timer.Stop();
            Collection.ItemChangeEvent -= new EventHandler<DownLoadCollection.ItemChangeEventArgs>(Collection_ItemChangeEvent);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// 下载设置：同时下载的任务数
    /// </summary>
    public class DownloadConfigure : Form
    {
        public const string DownLoadMaxKey = "SearchAddIns.FileSearch.DownLoadMax";

        private NumericUpDown numMax = new NumericUpDown();

        public DownloadConfigure()
        {
            this.Text = "下载设置";
            this.ClientSize = new System.Drawing.Size(260, 90);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            Label label = new Label();
            label.Text = "同时下载的任务数:";
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(8, 16);
            numMax.Minimum = 1;
            numMax.Maximum = 10;
            // The stored limit is clamped to 1..10 because NumericUpDown throws when Value falls
            // outside Minimum and Maximum. For the same reason, Minimum and Maximum are set before
            // Value.
            numMax.Value = Math.Max(1, Math.Min(10, StaticCollection.Instance.Collection.DownLoadMax));
            numMax.Location = new System.Drawing.Point(130, 12);
            numMax.Width = 60;
            Button ok = new Button();
            ok.Text = "确定";
            ok.Location = new System.Drawing.Point(96, 54);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.Location = new System.Drawing.Point(177, 54);
            // Cancel closes through its DialogResult alone. AcceptButton and CancelButton map
            // Enter and Esc to the two buttons.
            cancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { label, numMax, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        void ok_Click(object sender, EventArgs e)
        {
            StaticCollection.Instance.Collection.DownLoadMax = (int)numMax.Value;
            // Saved under the key StaticCollection reads when it is created, so the limit survives
            // a restart.
            PropertyService.Set(DownLoadMaxKey, (int)numMax.Value);
            // 有空出的名额时开始等待中的任务
            StaticCollection.Instance.Collection.DownLoadNext();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
