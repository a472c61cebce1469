/*
 * Dialog that sets the picture-in-picture replay length in seconds, between 5 and 300. The stored
 * ShortFileBackSeconds property fills the spin box. OK saves the value both to that property and
 * to VideoConfigService.PicInPicSeconds, while Cancel saves nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 设置短时回放(画中画)的时长
    /// </summary>
    public class SetShortPlayBackForm : Form
    {
        private readonly NumericUpDown m_Seconds = new NumericUpDown();

        public SetShortPlayBackForm()
        {
            Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.ShortPlayBack.Title");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 90);

            Label label = new Label();
            label.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.ShortPlayBack.Seconds");
            label.Location = new Point(10, 14);
            label.AutoSize = true;

            m_Seconds.Minimum = 5;
            m_Seconds.Maximum = 300;
            m_Seconds.Location = new Point(170, 10);
            m_Seconds.Width = 90;
            // NumericUpDown.Value throws for values outside Minimum..Maximum, so the stored value
            // is clamped first: 3 becomes 5, 600 becomes 300, and a missing setting gives 10.
            m_Seconds.Value = Math.Max(m_Seconds.Minimum, Math.Min(m_Seconds.Maximum, PropertyService.Get<int>("ShortFileBackSeconds", 10)));

            Button ok = new Button();
            ok.Text = ResourceService.GetString("Global.OKButtonText");
            // DialogResult closes the dialog after the Click handler has saved the value.
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(104, 52);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = ResourceService.GetString("Global.CancelButtonText");
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(188, 52);

            Controls.AddRange(new Control[] { label, m_Seconds, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void ok_Click(object sender, EventArgs e)
        {
            int seconds = (int)m_Seconds.Value;
            PropertyService.Set<int>("ShortFileBackSeconds", seconds);
            // Written to both places, so the value is stored as a property and also applied to the
            // video configuration.
            VideoConfigService.PicInPicSeconds = seconds;
        }
    }
}
