/*
 * Shows incoming alarms in a topmost list, newest first, with at most one row per device and fault
 * pair. RaiseNewAlarm replaces any row for the same pair and shows the form. Affirming or
 * releasing an alarm removes its row and closes the form once the list is empty. GetSingleInstance
 * keeps one static form and adopts the calling object once the previous form has been disposed;
 * logout also closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 监控屏的告警弹出窗口（单实例）：列出产生的告警（设备、告警、级别、时间），有告警来时显示；
    /// 告警被确认或恢复后从列表中去掉，列表空了或注销时关闭（关闭后不再 IsFine，下次告警时重建）。
    /// </summary>
    public class AlarmPopupForm : Form, IAlarmPopupService
    {
        /// <summary>
        /// Shared by all instances; IsFine decides whether it can still be reused.
        /// </summary>
        private static AlarmPopupForm s_Instance;
        private ListView listView;

        public AlarmPopupForm()
        {
            this.listView = new ListView();
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Columns.Add("设备", 140);
            this.listView.Columns.Add("告警", 180);
            this.listView.Columns.Add("级别", 60);
            this.listView.Columns.Add("时间", 140);
            this.Controls.Add(this.listView);
            this.ClientSize = new Size(540, 220);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.TopMost = true;
            this.Text = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Alarm.Alarm");
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }

        /// <summary>
        /// The object called on becomes the shared instance only when there is none or the old one
        /// is disposed; otherwise the existing form is returned.
        /// </summary>
        public IAlarmPopupService GetSingleInstance()
        {
            if (s_Instance == null || !s_Instance.IsFine())
            {
                s_Instance = this;
            }
            return s_Instance;
        }

        public void RaiseNewAlarm(Alarm a)
        {
            // Removing first means a repeated alarm for the same device and fault moves to the top
            // instead of appearing twice.
            this.Remove(a);
            string fault = a.Fault.Name;
            if (a.GetSubAlarmDetailInfo() != "")
            {
                fault += "->" + a.GetSubAlarmDetailInfo();
            }
            // Inserting at index 0 keeps the newest alarm on the first row.
            ListViewItem lvi = this.listView.Items.Insert(0, a.Device.Name);
            lvi.SubItems.Add(fault);
            lvi.SubItems.Add(a.Level.ToString());
            lvi.SubItems.Add(a.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            lvi.Tag = a;
            this.Show();
        }

        public void AffirmOneAlarm(Alarm a)
        {
            this.Remove(a);
            if (this.listView.Items.Count == 0)
            {
                // Closing a shown, non-modal form disposes it, so IsFine then returns false and
                // the next GetSingleInstance takes a new form.
                this.Close();
            }
        }

        public void ReleaseOneAlarm(Alarm a)
        {
            this.AffirmOneAlarm(a);
        }

        public bool IsFine()
        {
            return !this.IsDisposed;
        }

        /// <summary>
        /// 按设备和故障类型去掉告警（确认已清除的告警时传来的是另一个对象）。
        /// </summary>
        private void Remove(Alarm a)
        {
            // The loop breaks right after removing, so enumeration never continues over the
            // changed collection, and only the first match is removed.
            foreach (ListViewItem lvi in this.listView.Items)
            {
                Alarm alarm = (Alarm)lvi.Tag;
                // Matches on device and fault rather than on the alarm object itself.
                if (alarm.Device == a.Device && alarm.Fault == a.Fault)
                {
                    lvi.Remove();
                    break;
                }
            }
        }

        private void Instance_Logouted(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from the ModuleManager logout event so it no longer references a
                // disposed form.
                ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            }
            base.Dispose(disposing);
        }
    }
}
