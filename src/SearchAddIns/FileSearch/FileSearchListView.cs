/*
 * Shows recorded-file search results as a details list and plays one back in the video view. Each
 * result row is turned into a FileForDownLoadAndPlay object that is both shown as a list row and
 * kept in that row's Tag. Double-click, or any caller of PlaySelected, reads the Tag of the first
 * selected row back, builds a VideoFile from it and hands it to a window of the video view. Rows
 * accumulate across AddFiles calls until Clear is called.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 录像文件列表，每行的 Tag 是它的 FileForDownLoadAndPlay；双击在视频视图的当前窗口回放。
    /// 右键菜单在 ContextMenuPath（下载等命令）。
    /// </summary>
    public class FileSearchListView : UserControl
    {
        public const string ContextMenuPath = "/Zxvnms/Workbench/FileSearch/List/ContextMenu/Standard";

        public ListView listView1 = new ListView();

        public FileSearchListView()
        {
            listView1.Dock = DockStyle.Fill;
            listView1.View = View.Details;
            listView1.FullRowSelect = true;
            listView1.GridLines = true;
            listView1.HideSelection = false;
            listView1.Columns.Add("文件名", 200);
            listView1.Columns.Add("摄像机", 120);
            listView1.Columns.Add("开始时间", 130);
            listView1.Columns.Add("结束时间", 130);
            listView1.Columns.Add("大小", 80);
            listView1.Columns.Add("位置", 70);
            listView1.DoubleClick += delegate { PlaySelected(); };
            // This control is passed as the owner of the menu built from ContextMenuPath.
            listView1.ContextMenuStrip = MenuService.CreateContextMenu(this, ContextMenuPath);
            Controls.Add(listView1);
        }

        public void Clear()
        {
            listView1.Items.Clear();
        }

        /// <summary>
        /// 加入一个摄像机的查询结果
        /// </summary>
        public void AddFiles(DataTable table, CameraDevice camera)
        {
            // Rows are appended without clearing, so results from several cameras pile up.
            // BeginUpdate and EndUpdate hold back redrawing until every row has been added.
            listView1.BeginUpdate();
            foreach (DataRow row in table.Rows)
            {
                FileForDownLoadAndPlay file = new FileForDownLoadAndPlay();
                file.Camera = camera;
                file.FileFullName = Field(row, "file_name");
                // Backslashes become slashes before the last path part is taken, so a name like
                // dir\sub\a.mp4 gives a.mp4 whichever separator the server used.
                file.FileName = Path.GetFileName(file.FileFullName.Replace('\\', '/'));
                file.FileSize = Field(row, "file_size");
                file.BeginTime = Field(row, "begin_time");
                file.EndTime = Field(row, "end_time");
                // 0 中心存储服务器，1 前端
                file.Farward = Field(row, "store_position") == "2" ? "1" : "0";
                int bakType;
                // A missing or non-numeric bak_type leaves bakType at 0.
                int.TryParse(Field(row, "bak_type"), out bakType);
                file.BakType = bakType;
                file.IsN1Bak = Field(row, "is_n1_bak") == "1";
                file.Server_ID = Field(row, "server_id");

                ListViewItem item = new ListViewItem(file.FileName);
                item.SubItems.Add(camera == null ? "" : camera.Name);
                item.SubItems.Add(file.BeginTime);
                item.SubItems.Add(file.EndTime);
                item.SubItems.Add(file.FileSize);
                item.SubItems.Add(file.Farward == "1" ? "前端" : "中心");
                item.Tag = file;
                listView1.Items.Add(item);
            }
            listView1.EndUpdate();
        }

        private static string Field(DataRow row, string column)
        {
            // A missing column yields "" instead of throwing, and DBNull values also print as "",
            // so every string field set from a row is non-null.
            return row.Table.Columns.Contains(column) ? row[column].ToString() : "";
        }

        /// <summary>
        /// 在视频视图的当前窗口回放选中的录像文件
        /// </summary>
        public void PlaySelected()
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            FileForDownLoadAndPlay file = listView1.SelectedItems[0].Tag as FileForDownLoadAndPlay;
            // Rows added with a null camera are listed but can't be played.
            if (file == null || file.Camera == null)
            {
                return;
            }
            int size;
            // An unparsable size becomes 0.
            int.TryParse(file.FileSize, out size);
            VideoFile video = new VideoFile(file.Camera, file.FileFullName,
                file.Farward == "1" ? FileStorePostion.OtherPosition : FileStorePostion.OnStoreServer, size);
            video.BakType = file.BakType;
            video.IsN1Back = file.IsN1Bak;
            // The video view is opened first so its Manager and windows are there to choose from.
            // The selected window is used, else the first one; with no window at all, nothing
            // plays and no message is shown.
            SixteenVideoViewContentHelper.Open();
            ViewPlayManager manager = SixteenVideoViewContentHelper.Manager;
            ControlViewPlay viewPlay = manager.SelectedItem as ControlViewPlay;
            if (viewPlay == null && manager.Items.Count > 0)
            {
                viewPlay = manager.Items[0];
            }
            if (viewPlay != null && !viewPlay.PlayFile(video))
            {
                MessageService.ShowMessage("录像回放失败: " + file.FileName);
            }
        }
    }
}
