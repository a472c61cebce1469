/*
 * Shows the patrol tree beside the camera list of whichever queue is selected, and refills the
 * list each time PatrolManager reports a new selection. One instance is shared and is rebuilt once
 * the old one has been disposed.
 */
using System;
using System.Windows.Forms;

namespace VideoWallPatrol
{
    /// <summary>
    /// 电视墙巡视：左侧巡视树（电视墙、目录、队列），右侧选中队列的摄像机列表
    /// </summary>
    public class VideoWallPatrolControl : UserControl
    {
        private static VideoWallPatrolControl instance;

        /// <summary>
        /// 唯一的巡视控件，关闭（释放）后再次取得时重新创建
        /// </summary>
        public static VideoWallPatrolControl Instance
        {
            get
            {
                // A disposed control cannot be shown again, so it is replaced rather than
                // returned.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new VideoWallPatrolControl();
                }
                return instance;
            }
        }

        private VideoWallPatrolExplorer explorer;
        private ListViewControl listView;

        private VideoWallPatrolControl()
        {
            this.Size = new System.Drawing.Size(1000, 700);
            explorer = new VideoWallPatrolExplorer();
            explorer.Dock = DockStyle.Fill;
            listView = new ListViewControl();
            listView.Dock = DockStyle.Fill;
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            split.Panel1.Controls.Add(explorer);
            split.Panel2.Controls.Add(listView);
            this.Controls.Add(split);
            split.SplitterDistance = 240;
            PatrolManager.Instance.SelectedItemChanged += new EventHandler(PatrolManager_SelectedItemChanged);
            // Called once directly so the list matches the selection that already exists before
            // any change event.
            PatrolManager_SelectedItemChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// 显示选中队列的摄像机
        /// </summary>
        private void PatrolManager_SelectedItemChanged(object sender, EventArgs e)
        {
            PatrolQueue queue = PatrolManager.Instance.SelectedItem as PatrolQueue;
            // Anything other than a queue, including no selection, hands the list null.
            listView.InitList(queue == null ? null : queue.PatrolCameraList);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // PatrolManager outlives this control; without this unhook it would keep the
                // disposed control alive and keep calling into it. A new delegate over the same
                // method and target removes the original one.
                PatrolManager.Instance.SelectedItemChanged -= new EventHandler(PatrolManager_SelectedItemChanged);
            }
            base.Dispose(disposing);
        }
    }
}
