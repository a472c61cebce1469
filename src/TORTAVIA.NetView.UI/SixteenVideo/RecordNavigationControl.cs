/*
 * Abstract list of recorded video files grouped by camera. Derived classes implement Search to
 * fill Files for the devices in SelectedItems, and they also implement PlayFile and Stop. The
 * ListView changes only when RefreshFileList rebuilds it from Files, so it must run after Files is
 * filled. Each row's Tag holds its AbstractVideoFile; SelectedFiles and the double-click handler
 * read it back to play the first selected file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 录像文件导航的基类: 列出为选中摄像机查到的录像文件(按摄像机分组).
    /// 查询、播放和停止由派生类按自己的播放目标实现.
    /// </summary>
    public abstract class RecordNavigationControl : UserControl
    {
        private readonly ListView m_ListView = new ListView();
        /// <summary>
        /// Exposed mutable through Files; changes appear in the list only after RefreshFileList.
        /// </summary>
        private readonly List<AbstractVideoFile> m_Files = new List<AbstractVideoFile>();
        private IList<object> m_SelectedItems = new List<object>();

        protected RecordNavigationControl()
        {
            m_ListView.Dock = DockStyle.Fill;
            m_ListView.View = View.Details;
            m_ListView.FullRowSelect = true;
            // Keeps the selection highlighted when focus moves to another control.
            m_ListView.HideSelection = false;
            m_ListView.Columns.Add("Name", 200);
            m_ListView.Columns.Add("Time", 140);
            m_ListView.DoubleClick += new EventHandler(m_ListView_DoubleClick);
            Controls.Add(m_ListView);
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        protected ListView ListView
        {
            get { return m_ListView; }
        }

        /// <summary>
        /// 查到的录像文件
        /// </summary>
        public List<AbstractVideoFile> Files
        {
            get { return m_Files; }
        }

        /// <summary>
        /// 列表中选中的录像文件
        /// </summary>
        public IList<AbstractVideoFile> SelectedFiles
        {
            get
            {
                // Built fresh on every read, in the list's selection order; rows whose Tag is not
                // a file are skipped.
                List<AbstractVideoFile> files = new List<AbstractVideoFile>();
                foreach (ListViewItem item in m_ListView.SelectedItems)
                {
                    AbstractVideoFile file = item.Tag as AbstractVideoFile;
                    if (file != null) files.Add(file);
                }
                return files;
            }
        }

        /// <summary>
        /// 导航视图选中的设备
        /// </summary>
        public IList<object> SelectedItems
        {
            get { return m_SelectedItems; }
            // Null is replaced with an empty list, so SelectedItems never returns null.
            set { m_SelectedItems = value ?? new List<object>(); }
        }

        public View View
        {
            get { return m_ListView.View; }
            set { m_ListView.View = value; }
        }

        public bool ShowGroups
        {
            get { return m_ListView.ShowGroups; }
            set { m_ListView.ShowGroups = value; }
        }

        /// <summary>
        /// 按 Files 重新填充列表
        /// </summary>
        public virtual void RefreshFileList()
        {
            // BeginUpdate and EndUpdate suppress repainting while every row and group is rebuilt.
            m_ListView.BeginUpdate();
            m_ListView.Items.Clear();
            m_ListView.Groups.Clear();
            // One group per distinct camera, created when its first file appears: files A1, B1, A2
            // from cameras A and B give groups A then B, with two rows in A. Files without a
            // camera get no group.
            Dictionary<CameraDevice, ListViewGroup> groups = new Dictionary<CameraDevice, ListViewGroup>();
            foreach (AbstractVideoFile file in m_Files)
            {
                // Row columns are the file name, then FileCreateTime as given.
                ListViewItem item = new ListViewItem(new string[] { file.Name, file.FileCreateTime });
                item.Tag = file;
                if (file.Camera != null)
                {
                    ListViewGroup group;
                    if (!groups.TryGetValue(file.Camera, out group))
                    {
                        group = new ListViewGroup(file.Camera.Name);
                        groups.Add(file.Camera, group);
                        m_ListView.Groups.Add(group);
                    }
                    item.Group = group;
                }
                m_ListView.Items.Add(item);
            }
            m_ListView.EndUpdate();
        }

        void m_ListView_DoubleClick(object sender, EventArgs e)
        {
            IList<AbstractVideoFile> files = SelectedFiles;
            // A double-click plays only the first selected file; with nothing selected it does
            // nothing.
            if (files.Count > 0) PlayFile(files[0]);
        }

        /// <summary>
        /// 查询选中设备的录像文件, 填入 Files
        /// </summary>
        public abstract void Search();

        /// <summary>
        /// 播放录像文件
        /// </summary>
        public abstract void PlayFile(IIDName File);

        /// <summary>
        /// 停止播放录像文件
        /// </summary>
        public abstract void Stop(IIDName File);
    }
}
