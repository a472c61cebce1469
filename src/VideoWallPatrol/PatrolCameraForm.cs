/*
 * Lets the user pick which cameras a patrol queue cycles through. Every camera device is listed,
 * and those already in the queue are pre-checked. On OK the checked cameras become a new list that
 * reuses the existing PatrolCamera objects, so their presets survive; on Cancel, Cameras still
 * returns the list that was passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace VideoWallPatrol
{
    /// <summary>
    /// 选择巡视队列轮流播放的摄像机：勾选的摄像机按列表顺序组成队列
    /// </summary>
    class PatrolCameraForm : Form
    {
        private CheckedListBox list = new CheckedListBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();
        private List<PatrolCamera> cameras;

        public PatrolCameraForm(List<PatrolCamera> current)
        {
            this.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.CameraName");
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(360, 420);

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            btnOK.Text = "确定";
            btnOK.SetBounds(192, 8, 75, 26);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.SetBounds(275, 8, 75, 26);
            btnCancel.DialogResult = DialogResult.Cancel;
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            list.DisplayMember = "Name";
            this.Controls.Add(list);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            foreach (CameraDevice camera in ModuleManagerHelper.GetItems<CameraDevice>())
            {
                // Matches a device by comparing each queue entry's Camera with == against it.
                bool chosen = current.Exists(delegate(PatrolCamera p) { return p.Camera == camera; });
                list.Items.Add(camera, chosen);
            }
            // Until OK is clicked, Cameras is the caller's own list.
            cameras = current;
        }

        /// <summary>
        /// 选中的摄像机；原来在队列中的摄像机保留其预置位
        /// </summary>
        public List<PatrolCamera> Cameras
        {
            get { return cameras; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<PatrolCamera> chosen = new List<PatrolCamera>();
            // CheckedItems follows list order, so the new queue follows the device order, not the
            // old queue order. Queue entries whose camera is no longer listed are dropped.
            foreach (CameraDevice camera in list.CheckedItems)
            {
                PatrolCamera old = cameras.Find(delegate(PatrolCamera p) { return p.Camera == camera; });
                chosen.Add(old != null ? old : new PatrolCamera(camera));
            }
            cameras = chosen;
        }
    }
}
