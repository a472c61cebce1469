/*
 * Read-only dialog that lists one alarm as name and value rows. Assigning Alarm rebuilds the rows
 * at once, so the property can be set before or after the form is shown, and null leaves the list
 * empty. A missing device, office, fault or user gives an empty value instead of throwing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn.Alarms
{
    /// <summary>
    /// 告警详细信息窗口：显示一个告警的设备、类型、级别、时间以及确认和清除状态。
    /// </summary>
    public class AlarmInfoForm : Form
    {
        private Alarm m_Alarm;
        private ListView m_InfoListView = new ListView();
        private Button m_OkButton = new Button();

        public AlarmInfoForm()
        {
            this.Text = "告警信息";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(360, 260);

            m_InfoListView.View = View.Details;
            m_InfoListView.FullRowSelect = true;
            // There are no headers: the first column holds the field name and the second its
            // value.
            m_InfoListView.HeaderStyle = ColumnHeaderStyle.None;
            m_InfoListView.Location = new Point(10, 10);
            m_InfoListView.Size = new Size(340, 205);
            m_InfoListView.Columns.Add("", 100);
            m_InfoListView.Columns.Add("", 230);

            m_OkButton.Text = "确定";
            m_OkButton.Location = new Point(275, 225);
            m_OkButton.DialogResult = DialogResult.OK;

            this.Controls.Add(m_InfoListView);
            this.Controls.Add(m_OkButton);
            this.AcceptButton = m_OkButton;
            // OK is both the accept and the cancel button, so Enter and Esc both close the dialog
            // with DialogResult.OK.
            this.CancelButton = m_OkButton;
        }

        /// <summary>
        /// 要显示的告警。
        /// </summary>
        public Alarm Alarm
        {
            get { return m_Alarm; }
            set
            {
                m_Alarm = value;
                ShowAlarm();
            }
        }

        private void ShowAlarm()
        {
            // Cleared first so that reassigning Alarm does not append to the previous alarm's
            // rows.
            m_InfoListView.Items.Clear();
            if (m_Alarm == null)
            {
                return;
            }
            AddInfo("设备名称", m_Alarm.Device == null ? "" : m_Alarm.Device.Name);
            AddInfo("所属局站", m_Alarm.Device == null || m_Alarm.Device.ParentOffice == null ? "" : m_Alarm.Device.ParentOffice.Name);
            AddInfo("告警类型", m_Alarm.Fault == null ? "" : m_Alarm.Fault.Name);
            // Uses the same level text as the alarm list, so the 高/中/低 wording matches.
            AddInfo("告警级别", ListViewPanel.GetLevelText(m_Alarm.Level));
            AddInfo("发生时间", m_Alarm.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            AddInfo("确认状态", m_Alarm.State.Affirmed ? "已确认" : "未确认");
            // The confirmer and confirm time appear only for affirmed alarms, and the clear time
            // only for cleaned ones. An alarm that is neither shows 7 rows, and one that is both
            // shows 10.
            if (m_Alarm.State.Affirmed)
            {
                AddInfo("确认人", m_Alarm.AffirmedUser == null ? "" : m_Alarm.AffirmedUser.Name);
                AddInfo("确认时间", m_Alarm.AffirmedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            AddInfo("清除状态", m_Alarm.State.Cleaned ? "已清除" : "未清除");
            if (m_Alarm.State.Cleaned)
            {
                AddInfo("清除时间", m_Alarm.CleanedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }

        private void AddInfo(string name, string value)
        {
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value);
            m_InfoListView.Items.Add(item);
        }
    }
}
