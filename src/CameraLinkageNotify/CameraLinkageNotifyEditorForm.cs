/*
 * Edits one camera linkage in a dialog. Init copies the linkage object's flags and numbers into
 * check boxes, radio buttons and spin boxes, and clamps each number into its spin box's range.
 * UpdateEnabled runs from Init and whenever the popup, capture, multiple or record choice changes,
 * and it greys out every control whose parent choice is off. OK writes all values back to the same
 * object and also copies them into static fields of CameraLinkageNotifyConfigService. Nothing is
 * written before OK, so Cancel leaves the object as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlarmLinkage;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace CameraLinkageNotify
{
	/// <summary>
	/// 摄像头联动的编辑窗口：告警产生时弹出视频窗口、告警清除时关闭窗口、抓拍和录像。
	/// 确定后写回联动对象，并记入CameraLinkageNotifyConfigService，作为下次新建联动的默认值。
	/// </summary>
	public class CameraLinkageNotifyEditorForm : LinkageNotifyEditorForm<CameraLinkageNotify>
	{
		private CheckBox m_PopupWindow = new CheckBox();
		private CheckBox m_CloseWindow = new CheckBox();
		private CheckBox m_Capture = new CheckBox();
		private RadioButton m_Single = new RadioButton();
		private RadioButton m_Multiple = new RadioButton();
		private NumericUpDown m_CaptureInterval = new NumericUpDown();
		private NumericUpDown m_MaxCapture = new NumericUpDown();
		private CheckBox m_Record = new CheckBox();
		private NumericUpDown m_MaxRecord = new NumericUpDown();
		private Button m_Ok = new Button();
		private Button m_Cancel = new Button();

		public CameraLinkageNotifyEditorForm()
		{
			this.Text = CameraLinkageNotifyString.CameraLinkageConfig;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			// The client area is 380x345 because the groups end at 220+80=300 and the buttons sit
			// at y 310.
			this.ClientSize = new Size(380, 345);

			// The groups are stacked with 10px gaps: popup from 5 to 80, capture from 85 to 215,
			// and record from 220 to 300.
			GroupBox popup = NewGroup(CameraLinkageNotifyString.PopupWindow, 5, 75);
			Place(popup, m_PopupWindow, CameraLinkageNotifyString.PopupVideoWindowWhenAlarmOccurs, 10, 20, 340);
			Place(popup, m_CloseWindow, CameraLinkageNotifyString.CloseVideoWindowWhenAlarmIsEliminated, 10, 45, 340);

			GroupBox capture = NewGroup(CameraLinkageNotifyString.Capture, 85, 130);
			Place(capture, m_Capture, CameraLinkageNotifyString.CaptureWhenAlarmOccurs, 10, 20, 340);
			// Single and Multiple share the capture group as their parent, so WinForms lets only
			// one of them be checked at a time.
			Place(capture, m_Single, CameraLinkageNotifyString.Single, 30, 45, 150);
			Place(capture, m_Multiple, CameraLinkageNotifyString.Multiple, 190, 45, 150);
			// The interval row (top 72) and the max-capture row (top 99) sit below the radio
			// buttons at 45. The interval accepts 1 to 3600 seconds, and max capture accepts 1 to
			// 100 with an empty unit label.
			PlaceNumber(capture, CameraLinkageNotifyString.Interval, m_CaptureInterval, 1, 3600, CameraLinkageNotifyString.Second, 72);
			PlaceNumber(capture, CameraLinkageNotifyString.MaxCapture, m_MaxCapture, 1, 100, "", 99);

			GroupBox record = NewGroup(CameraLinkageNotifyString.Record, 220, 80);
			Place(record, m_Record, CameraLinkageNotifyString.RecordWhenAlarmOccurs, 10, 20, 340);
			PlaceNumber(record, CameraLinkageNotifyString.MaxRecord, m_MaxRecord, 1, 3600, CameraLinkageNotifyString.Second, 47);

			// m_CloseWindow is not hooked because no other control's state depends on it. m_Single
			// is not hooked because checking it unchecks m_Multiple, and m_Multiple's handler runs
			// instead.
			m_PopupWindow.CheckedChanged += new EventHandler(UpdateEnabled);
			m_Capture.CheckedChanged += new EventHandler(UpdateEnabled);
			m_Multiple.CheckedChanged += new EventHandler(UpdateEnabled);
			m_Record.CheckedChanged += new EventHandler(UpdateEnabled);

			m_Ok.Text = CameraLinkageNotifyString.Ok;
			m_Ok.Location = new Point(210, 310);
			m_Ok.Click += new EventHandler(Ok_Click);
			m_Cancel.Text = CameraLinkageNotifyString.Cancel;
			m_Cancel.Location = new Point(295, 310);
			// This DialogResult closes the modal dialog without running any handler, so the
			// linkage object keeps its old values.
			m_Cancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { popup, capture, record, m_Ok, m_Cancel });
			// Enter runs Ok_Click and Esc acts as Cancel.
			this.AcceptButton = m_Ok;
			this.CancelButton = m_Cancel;
		}

		/// <summary>
		/// Every group spans the full width, at x 5 with width 370; only the top and the height
		/// vary.
		/// </summary>
		private GroupBox NewGroup(string text, int top, int height)
		{
			GroupBox group = new GroupBox();
			group.Text = text;
			group.Location = new Point(5, top);
			group.Size = new Size(370, height);
			return group;
		}

		/// <summary>
		/// Takes ButtonBase so that check boxes and radio buttons share one helper; the height is
		/// fixed at 22.
		/// </summary>
		private static void Place(Control parent, ButtonBase button, string text, int left, int top, int width)
		{
			button.Text = text;
			button.Location = new Point(left, top);
			button.Size = new Size(width, 22);
			parent.Controls.Add(button);
		}

		/// <summary>
		/// Builds one row: a caption at x 30, the spin box at x 190 with width 70, and the unit at
		/// x 265. Both labels are moved down 3px to line up with the spin box text. Minimum and
		/// Maximum are set here, before Init assigns Value.
		/// </summary>
		private static void PlaceNumber(Control parent, string text, NumericUpDown number, int min, int max, string unit, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(30, top + 3);
			label.Size = new Size(150, 20);
			number.Minimum = min;
			number.Maximum = max;
			number.Location = new Point(190, top);
			number.Width = 70;
			Label unitLabel = new Label();
			unitLabel.Text = unit;
			unitLabel.Location = new Point(265, top + 3);
			unitLabel.AutoSize = true;
			parent.Controls.Add(label);
			parent.Controls.Add(number);
			parent.Controls.Add(unitLabel);
		}

		/// <summary>
		/// NumericUpDown.Value throws when it is given a number outside Minimum..Maximum, so stored
		/// values are clamped first. For example, with the range 1..100, a stored MaxCapture of 0
		/// becomes 1 and a stored 500 becomes 100.
		/// </summary>
		private static decimal InRange(NumericUpDown number, int value)
		{
			return Math.Max(number.Minimum, Math.Min(number.Maximum, value));
		}

		/// <summary>
		/// 录像和抓拍只在弹出视频窗口时进行，所以只有勾选弹出窗口后它们才可编辑。
		/// </summary>
		private void UpdateEnabled(object sender, EventArgs e)
		{
			// These two depend only on the popup choice. The close-window box is never disabled.
			m_Capture.Enabled = m_PopupWindow.Checked;
			m_Record.Enabled = m_PopupWindow.Checked;
			bool capture = m_PopupWindow.Checked && m_Capture.Checked;
			m_Single.Enabled = capture;
			m_Multiple.Enabled = capture;
			// The interval and the maximum count apply only to multiple shots. For example, with
			// popup on, capture on and Single chosen, both radio buttons are enabled and both spin
			// boxes are disabled.
			m_CaptureInterval.Enabled = capture && m_Multiple.Checked;
			m_MaxCapture.Enabled = capture && m_Multiple.Checked;
			m_MaxRecord.Enabled = m_PopupWindow.Checked && m_Record.Checked;
		}

		#region ILinkageNotifyEditor 成员

		public override void Init(ILinkageNotify bi)
		{
			// If the object is null or of another type, the controls keep their constructor
			// defaults and UpdateEnabled is skipped. m_Notify then stays null, so Ok_Click writes
			// nothing.
			m_Notify = bi as CameraLinkageNotify;
			if (m_Notify == null)
			{
				return;
			}
			m_PopupWindow.Checked = m_Notify.IsPopupWindow;
			m_CloseWindow.Checked = m_Notify.IsCloseWindow;
			m_Capture.Checked = m_Notify.IsCapture;
			// If CaptureType is neither value, both radio buttons stay unchecked, and OK then
			// saves Single because only m_Multiple is tested.
			m_Single.Checked = m_Notify.CaptureType == CaptureType.Single;
			m_Multiple.Checked = m_Notify.CaptureType == CaptureType.Multiple;
			m_CaptureInterval.Value = InRange(m_CaptureInterval, m_Notify.CaptureInterval);
			m_MaxCapture.Value = InRange(m_MaxCapture, m_Notify.MaxCapture);
			m_Record.Checked = m_Notify.IsRecord;
			m_MaxRecord.Value = InRange(m_MaxRecord, m_Notify.MaxRecord);
			// Setting Checked above fires UpdateEnabled only when a value actually changes. This
			// explicit call makes the enabled states correct even when nothing changed.
			UpdateEnabled(this, EventArgs.Empty);
		}

		#endregion

		private void Ok_Click(object sender, EventArgs e)
		{
			// Values are written even from disabled controls, so choices under a switched-off
			// option are kept.
			if (m_Notify != null)
			{
				m_Notify.IsPopupWindow = m_PopupWindow.Checked;
				m_Notify.IsCloseWindow = m_CloseWindow.Checked;
				m_Notify.IsCapture = m_Capture.Checked;
				m_Notify.CaptureType = m_Multiple.Checked ? CaptureType.Multiple : CaptureType.Single;
				// The cast truncates the decimal Value to int.
				m_Notify.CaptureInterval = (int)m_CaptureInterval.Value;
				m_Notify.MaxCapture = (int)m_MaxCapture.Value;
				m_Notify.IsRecord = m_Record.Checked;
				m_Notify.MaxRecord = (int)m_MaxRecord.Value;

				// 缓存此次选择的内容，下次新建联动时作为默认值
				CameraLinkageNotifyConfigService.isPopupWindow = m_Notify.IsPopupWindow;
				CameraLinkageNotifyConfigService.isCloseWindow = m_Notify.IsCloseWindow;
				CameraLinkageNotifyConfigService.isCapture = m_Notify.IsCapture;
				CameraLinkageNotifyConfigService.captureType = m_Notify.CaptureType;
				CameraLinkageNotifyConfigService.captureInterval = m_Notify.CaptureInterval;
				CameraLinkageNotifyConfigService.maxCapture = m_Notify.MaxCapture;
				CameraLinkageNotifyConfigService.isRecord = m_Notify.IsRecord;
				CameraLinkageNotifyConfigService.maxRecord = m_Notify.MaxRecord;
			}
			// The result is OK even when m_Notify is null and nothing was saved.
			this.DialogResult = DialogResult.OK;
		}
	}
}
