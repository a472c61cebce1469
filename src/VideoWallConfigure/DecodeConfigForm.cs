/*
 * Edits one screen shape on the video wall. It shows the decoder and output channel bound to the
 * shape's screen, and lets the user choose how many pictures the channel shows and whether the
 * screen is an alarm screen. The constructor reads the current values from shape.Screen; OK
 * applies them back through the shape's SetMultiScreen, FormatText and SetAlarm, then repaints it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    /// <summary>
    /// 屏的属性：显示所接的解码器和输出通道，设置画面数（占用连续的输出通道）和是否为报警屏。
    /// </summary>
    class DecodeConfigForm : Form
    {
        private ScreenShape shape;
        private Label lbDecoder = new Label();
        private Label lbOutput = new Label();
        private Label lbCount = new Label();
        private ComboBox cbCount = new ComboBox();
        private CheckBox chkAlarm = new CheckBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public DecodeConfigForm(ScreenShape shape)
        {
            this.shape = shape;
            this.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.ScreenWallConfig");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(300, 170);

            lbDecoder.SetBounds(12, 12, 276, 20);
            lbOutput.SetBounds(12, 36, 276, 20);
            lbCount.SetBounds(12, 64, 120, 20);
            lbCount.Text = "画面数";
            cbCount.SetBounds(140, 60, 148, 20);
            cbCount.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCount.Items.AddRange(new object[] { 1, 4, 9, 16 });
            chkAlarm.SetBounds(12, 92, 276, 22);
            chkAlarm.Text = "报警屏";
            btnOK.SetBounds(132, 130, 75, 26);
            btnOK.Text = "确定";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.SetBounds(213, 130, 75, 26);
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.Controls.AddRange(new Control[] { lbDecoder, lbOutput, lbCount, cbCount, chkAlarm, btnOK, btnCancel });

            TORTAVIA.NetView.Module.Entity.OutputChannel oc = shape.Screen.OutputChannel;
            lbDecoder.Text = ResourceService.GetString("VideoWallConfigure.Decoder") + ": " + (oc == null ? "" : oc.DecoderDevice.Name);
            lbOutput.Text = ResourceService.GetString("VideoWallConfigure.OutputChannel") + ": " + (oc == null ? "" : oc.ID);
            // The current picture count is the number of decode channels, at least 1. A count the
            // list does not offer, such as 2, is shown as 1, and with no output channel the count
            // cannot be changed.
            int count = oc == null ? 1 : Math.Max(1, oc.DecodeChannels.Count);
            cbCount.SelectedItem = cbCount.Items.Contains(count) ? (object)count : 1;
            cbCount.Enabled = oc != null;
            chkAlarm.Checked = shape.Screen.AlarmRect == 1;
        }

        /// <summary>
        /// 画面数改变时检查所需的输出通道都可用，不可用时留在对话框中
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            TORTAVIA.NetView.Module.Entity.OutputChannel oc = shape.Screen.OutputChannel;
            if (oc != null)
            {
                int count = (int)cbCount.SelectedItem;
                // SetMultiScreen runs only when the chosen count differs from the current one; if
                // it returns false, OK does nothing and the alarm flag is left unchanged. For
                // example, with no decode channels the current count is 1, so choosing 1 skips the
                // call.
                if (count != Math.Max(1, oc.DecodeChannels.Count) && !shape.SetMultiScreen(count))
                {
                    return;
                }
                shape.FormatText(oc);
            }
            shape.SetAlarm(chkAlarm.Checked);
            shape.Invalidate();
            // Setting DialogResult closes the modal dialog; btnOK has no DialogResult of its own,
            // which is what lets the early return above keep the dialog open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
