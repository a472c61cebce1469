/*
 * Form that lists one item's alarms as rows of time, fault, level and confirming user. UpDateAlarm
 * sets the window title from the alarm caption plus the item name, then rebuilds all rows. For an
 * item that is not a Device, the list is left empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 设备告警明细窗口：列出一个设备当前的告警（时间、告警、级别、确认人）。
    /// </summary>
    public class ShowDetail : Form
    {
        private ListView listView;

        public ShowDetail()
        {
            this.listView = new ListView();
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Columns.Add("时间", 140);
            this.listView.Columns.Add("告警", 180);
            this.listView.Columns.Add("级别", 60);
            this.listView.Columns.Add("确认人", 80);
            this.Controls.Add(this.listView);
            this.ClientSize = new Size(480, 260);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
        }

        /// <summary>
        /// 显示设备的告警；不是设备时列表为空。
        /// </summary>
        public void UpDateAlarm(SubItem item)
        {
            this.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Alarm") + " - " + item.Name;
            // BeginUpdate is paired with EndUpdate in the finally block. Repainting therefore
            // resumes even on the early return or an exception.
            this.listView.BeginUpdate();
            try
            {
                this.listView.Items.Clear();
                Device device = item as Device;
                // The return below still runs the finally block. The list is left cleared and
                // repaints normally.
                if (device == null)
                {
                    return;
                }
                foreach (Alarm alarm in device.Alarms)
                {
                    // The first column is the time in a fixed 24-hour format, e.g. 2000-01-02
                    // 13:04:05.
                    ListViewItem lvi = this.listView.Items.Add(alarm.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    // A null Fault gives an empty name. When the sub-alarm detail is non-empty it
                    // is appended after "->", so fault X with detail Y shows "X->Y".
                    string fault = alarm.Fault == null ? "" : alarm.Fault.Name;
                    if (alarm.GetSubAlarmDetailInfo() != "")
                    {
                        fault += "->" + alarm.GetSubAlarmDetailInfo();
                    }
                    lvi.SubItems.Add(fault);
                    lvi.SubItems.Add(alarm.Level.ToString());
                    lvi.SubItems.Add(alarm.AffirmedUser == null ? "" : alarm.AffirmedUser.Name);
                    // The Alarm object stays on the row so code handling the list can get back to
                    // it.
                    lvi.Tag = alarm;
                }
            }
            finally
            {
                this.listView.EndUpdate();
            }
        }
    }
}
