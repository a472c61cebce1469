/*
 * Options page for the video settings held by VideoConfigService: four save folders, the capture
 * timer interval, the flip time, the division time and space with their check box, and the short
 * playback seconds with their check box. The constructor lays out rows from top to bottom with
 * AddPath and AddNumber, and each row moves the shared m_Top cursor down. The dialog drives the
 * data flow through ReceiveDialogMessage: OK writes every field back and saves, and any other
 * message reloads the fields from the service.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace SixteenVideo
{
    /// <summary>
    /// 视频配置页: 抓图和录像的保存目录、定时抓图间隔、翻页时间、分段录像和短时回放时长(VideoConfigService)
    /// </summary>
    public class SixteenVideoEditorPanel : AbstractOptionPanel
    {
        private readonly TextBox m_ManualPicturePath = new TextBox();
        private readonly TextBox m_ManualRecordPath = new TextBox();
        private readonly TextBox m_AlarmPicturePath = new TextBox();
        private readonly TextBox m_AlarmRecordPath = new TextBox();
        private readonly NumericUpDown m_CatchPictureInterval = new NumericUpDown();
        private readonly NumericUpDown m_FlipTime = new NumericUpDown();
        private readonly CheckBox m_RecordDivision = new CheckBox();
        private readonly NumericUpDown m_DivisionTime = new NumericUpDown();
        private readonly NumericUpDown m_DivisionSpace = new NumericUpDown();
        private readonly NumericUpDown m_PicInPicSeconds = new NumericUpDown();
        private readonly CheckBox m_PicInPicEnable = new CheckBox();
        /// <summary>
        /// Y position of the next row; every helper reads it and moves it down, so rows must be
        /// added in display order. It starts at 8, so after four paths of 28 it is 120, and after
        /// the last row it is 312, inside the 330-pixel height.
        /// </summary>
        private int m_Top = 8;

        public SixteenVideoEditorPanel()
        {
            SuspendLayout();
            Size = new Size(460, 330);
            AddPath("TORTAVIA.NetView.AddIns.SixteenVideo.ManualPictureSavePath", m_ManualPicturePath);
            AddPath("TORTAVIA.NetView.AddIns.SixteenVideo.ManualRecordSavePath", m_ManualRecordPath);
            AddPath("TORTAVIA.NetView.AddIns.SixteenVideo.AlarmPictureSavePath", m_AlarmPicturePath);
            AddPath("TORTAVIA.NetView.AddIns.SixteenVideo.AlarmRecordSavePath", m_AlarmRecordPath);
            AddNumber("TORTAVIA.NetView.AddIns.SixteenVideo.CatchPictureTimerInterval", m_CatchPictureInterval, 1, 3600);
            AddNumber("TORTAVIA.NetView.AddIns.SixteenVideo.FlipTime", m_FlipTime, 1, 3600);
            m_RecordDivision.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.SixteenVideo.RecordDivision");
            m_RecordDivision.Location = new Point(8, m_Top);
            m_RecordDivision.AutoSize = true;
            // Division time and space can be edited only while the division box is checked.
            m_RecordDivision.CheckedChanged += delegate { m_DivisionTime.Enabled = m_DivisionSpace.Enabled = m_RecordDivision.Checked; };
            Controls.Add(m_RecordDivision);
            // Check-box rows advance 26 pixels; input rows advance 28.
            m_Top += 26;
            AddNumber("TORTAVIA.NetView.AddIns.SixteenVideo.DivisionRecordTime", m_DivisionTime, 1, 1440);
            AddNumber("TORTAVIA.NetView.AddIns.SixteenVideo.DivisionRecordSpace", m_DivisionSpace, 1, 100000);
            m_PicInPicEnable.Text = ResourceService.GetString("TORTAVIA.NetView.AddIns.SixteenVideo.ShortFileBackEnable");
            m_PicInPicEnable.Location = new Point(8, m_Top);
            m_PicInPicEnable.AutoSize = true;
            Controls.Add(m_PicInPicEnable);
            m_Top += 26;
            AddNumber("TORTAVIA.NetView.AddIns.SixteenVideo.ShortFileBackSeconds", m_PicInPicSeconds, 5, 300);
            ResumeLayout(false);
        }

        private void AddLabel(string key)
        {
            Label label = new Label();
            label.Text = ResourceService.GetString(key);
            // The label sits 3 pixels below the row top, at x 8, so it lines up with the input
            // that starts at x 180.
            label.Location = new Point(8, m_Top + 3);
            label.Size = new Size(170, 20);
            Controls.Add(label);
        }

        private void AddPath(string key, TextBox box)
        {
            AddLabel(key);
            box.Location = new Point(180, m_Top);
            box.Width = 210;
            Button browse = new Button();
            browse.Text = "...";
            // The box spans x 180 to 390, so the button starts just to its right, one pixel
            // higher.
            browse.Location = new Point(396, m_Top - 1);
            browse.Size = new Size(30, 23);
            // The handler captures box, so each button fills its own text box; the dialog starts
            // at the current text, and only OK changes it.
            browse.Click += delegate
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.SelectedPath = box.Text;
                    if (dialog.ShowDialog(this) == DialogResult.OK) box.Text = dialog.SelectedPath;
                }
            };
            Controls.Add(box);
            Controls.Add(browse);
            m_Top += 28;
        }

        private void AddNumber(string key, NumericUpDown box, int min, int max)
        {
            AddLabel(key);
            // These limits also bound what SaveValues can store, since the saved values are read
            // from these boxes.
            box.Minimum = min;
            box.Maximum = max;
            box.Location = new Point(180, m_Top);
            box.Width = 90;
            Controls.Add(box);
            m_Top += 28;
        }

        /// <summary>
        /// Clamps a stored value into the box's range, because assigning Value outside
        /// Minimum..Maximum throws; a stored flip time of 0 shows as 1, and 5000 shows as 3600.
        /// </summary>
        private static void SetNumber(NumericUpDown box, int value)
        {
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
        }

        private void LoadValues()
        {
            m_ManualPicturePath.Text = VideoConfigService.ManualPictureSavePath;
            m_ManualRecordPath.Text = VideoConfigService.ManualRecordSavePath;
            m_AlarmPicturePath.Text = VideoConfigService.AlarmPictureSavePath;
            m_AlarmRecordPath.Text = VideoConfigService.AlarmRecordSavePath;
            SetNumber(m_CatchPictureInterval, VideoConfigService.CatchPictureTimerInterval);
            SetNumber(m_FlipTime, VideoConfigService.FlipTime);
            m_RecordDivision.Checked = VideoConfigService.RecordDivision;
            SetNumber(m_DivisionTime, VideoConfigService.DivisionRecordTime);
            SetNumber(m_DivisionSpace, VideoConfigService.DivisionRecordSpace);
            SetNumber(m_PicInPicSeconds, VideoConfigService.PicInPicSeconds);
            m_PicInPicEnable.Checked = VideoConfigService.PicInPicEnable;
            // Set explicitly because CheckedChanged does not fire when Checked is assigned the
            // value it already has, such as false on the first load.
            m_DivisionTime.Enabled = m_DivisionSpace.Enabled = m_RecordDivision.Checked;
        }

        /// <summary>
        /// Fields are written one by one before Save; if any step throws, the values already
        /// assigned stay in the service unsaved, and the error is logged, shown and returned as
        /// false.
        /// </summary>
        private bool SaveValues()
        {
            try
            {
                VideoConfigService.ManualPictureSavePath = m_ManualPicturePath.Text;
                VideoConfigService.ManualRecordSavePath = m_ManualRecordPath.Text;
                VideoConfigService.AlarmPictureSavePath = m_AlarmPicturePath.Text;
                VideoConfigService.AlarmRecordSavePath = m_AlarmRecordPath.Text;
                VideoConfigService.CatchPictureTimerInterval = (int)m_CatchPictureInterval.Value;
                VideoConfigService.FlipTime = (int)m_FlipTime.Value;
                VideoConfigService.RecordDivision = m_RecordDivision.Checked;
                VideoConfigService.DivisionRecordTime = (int)m_DivisionTime.Value;
                VideoConfigService.DivisionRecordSpace = (int)m_DivisionSpace.Value;
                VideoConfigService.PicInPicSeconds = (int)m_PicInPicSeconds.Value;
                VideoConfigService.PicInPicEnable = m_PicInPicEnable.Checked;
                VideoConfigService.Save();
                return true;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
                return false;
            }
        }

        public override bool ReceiveDialogMessage(DialogMessage message)
        {
            switch (message)
            {
                case DialogMessage.OK:
                    return SaveValues();
                // Every message other than OK reloads the fields from the service, discarding
                // unsaved edits, and accepts.
                default:
                    LoadValues();
                    return true;
            }
        }
    }
}
