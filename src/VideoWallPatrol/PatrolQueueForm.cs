/*
 * Edits a patrol queue's name, interval and chosen wall screens through a UCChannel control loaded
 * from the queue. Changes are copied back only when OK is clicked with a non-empty name, so Cancel
 * leaves the queue untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace VideoWallPatrol
{
    /// <summary>
    /// 新建或编辑巡视队列：名称、巡视间隔，以及在电视墙上点选播放队列的屏（解码通道）
    /// </summary>
    class PatrolQueueForm : Form
    {
        private PatrolQueue queue;
        private UCChannel ucChannel = new UCChannel();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public PatrolQueueForm(PatrolQueue queue)
        {
            this.queue = queue;
            this.Text = ResourceService.GetString("VideoWallPatrol.PatrolQueue");
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(480, 440);

            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Size = new Size(this.ClientSize.Width, 40);
            btnOK.Text = "确定";
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.SetBounds(312, 8, 75, 26);
            // OK has no DialogResult of its own; the click handler sets it, so the form stays open
            // when validation fails.
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.SetBounds(395, 8, 75, 26);
            btnCancel.DialogResult = DialogResult.Cancel;
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            ucChannel.Dock = DockStyle.Fill;
            this.Controls.Add(ucChannel);
            this.Controls.Add(buttons);
            this.CancelButton = btnCancel;

            // A queue whose wall is not a LocalScreenWall passes null here.
            ucChannel.InitWall(queue.ScreenWall as LocalScreenWall);
            ucChannel.PatrolName = queue.Name;
            ucChannel.PatrolInterval = queue.PatrolInterval;
            ucChannel.TVPlayerList = queue.TVPlayerList;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty name shows a warning and returns without closing the form or changing the
            // queue.
            if (ucChannel.PatrolName.Length == 0)
            {
                MessageService.ShowWarning(ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Editor.NameNull"));
                return;
            }
            queue.Name = ucChannel.PatrolName;
            queue.PatrolInterval = ucChannel.PatrolInterval;
            queue.TVPlayerList = ucChannel.TVPlayerList;
            // Set last, after all three values are copied, which ends the dialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
