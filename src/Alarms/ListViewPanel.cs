/*
 * Shows the alarms held by AlarmListShowFilterService as a list or as a report, and keeps both
 * views in step with module events. Events from ModuleManager and the filter service all end in
 * Module_Changed, which queues RefreshAlarms on the UI thread. RefreshAlarms syncs the toolbar and
 * copies the shared alarm list. It then applies per-user levels through
 * AlarmLevelConfigForm.ApplyLevel, filters by device and level, and rebuilds the items while
 * keeping the selection. The list and the report viewer are stacked in one fill panel, and
 * whichever is at child index 0 is the one shown. m_Updating stops the toolbar handlers from
 * reacting to changes the code makes itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using Microsoft.Reporting.WinForms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using Alarms;

namespace TORTAVIA.NetView.AddIn.Alarms
{
    /// <summary>
    /// 告警列表面板：以列表方式显示AlarmListShowFilterService中当前可显示的告警，也可切换为报表方式。
    /// 告警视图和告警面板都使用它。列表项的Tag是告警对象，右键菜单取自插件树。
    /// </summary>
    public class ListViewPanel : UserControl
    {
        /// <summary>
        /// 告警列表的右键菜单路径，菜单命令的Owner是告警列表。
        /// </summary>
        public const string ContextMenuPath = "/Zxvnms/Workbench/Alarms/ContextMenu";

        public ListView AlarmsListView = new ListView();
        public ReportViewer reportViewer = new ReportViewer();

        private Panel m_Content = new Panel();
        private ToolStrip m_ToolStrip = new ToolStrip();
        private ToolStripComboBox m_FilterComboBox = new ToolStripComboBox();
        private NumericUpDown m_HoldOnMinutes = new NumericUpDown();
        private ToolStripComboBox m_LevelComboBox = new ToolStripComboBox();
        private ToolStripLabel m_DeviceLabel = new ToolStripLabel();
        private ToolStripButton m_ReportButton = new ToolStripButton();

        //只显示此设备的告警，为null时显示所有设备的告警
        private Device m_Device;
        /// <summary>
        /// Level filter state, compared in RefreshAlarms after ApplyLevel so that the configured
        /// level is what gets filtered.
        /// </summary>
        private bool m_IsFilteralarmLevel;
        private AlarmLevel m_FilteralarmLevel;
        //正在同步工具栏控件的选择，此时不响应选择改变
        private bool m_Updating;
        //登录后过滤器重新从插件树创建，显示方式下拉框要重新填充
        private bool m_FilterItemsChanged;

        public ListViewPanel()
        {
            AlarmsListView.Dock = DockStyle.Fill;
            AlarmsListView.View = View.Details;
            AlarmsListView.FullRowSelect = true;
            AlarmsListView.HideSelection = false;
            AlarmsListView.Columns.Add("告警级别", 70);
            AlarmsListView.Columns.Add("设备名称", 140);
            AlarmsListView.Columns.Add("告警类型", 120);
            AlarmsListView.Columns.Add("发生时间", 140);
            AlarmsListView.Columns.Add("确认状态", 70);
            AlarmsListView.Columns.Add("确认人", 80);
            AlarmsListView.Columns.Add("确认时间", 140);
            AlarmsListView.Columns.Add("清除时间", 140);
            // The context menu is built only when the add-in tree defines this path; otherwise the
            // list has none.
            if (AddInTree.ExistsTreeNode(ContextMenuPath))
            {
                AlarmsListView.ContextMenuStrip = MenuService.CreateContextMenu(AlarmsListView, ContextMenuPath);
            }

            reportViewer.Dock = DockStyle.Fill;
            m_Content.Dock = DockStyle.Fill;
            // In this add order the list view holds child index 0 and is shown first. Report mode
            // is detected wherever reportViewer is at index 0.
            m_Content.Controls.Add(AlarmsListView);
            m_Content.Controls.Add(reportViewer);

            m_FilterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_FilterComboBox.AutoSize = false;
            m_FilterComboBox.Width = 180;
            m_FilterComboBox.SelectedIndexChanged += new EventHandler(Filter_Changed);
            // Allows 0 to 1440 minutes, up to one day. UpdateToolStrip clamps HoldOnTime into this
            // range before assigning Value.
            m_HoldOnMinutes.Minimum = 0;
            m_HoldOnMinutes.Maximum = 1440;
            m_HoldOnMinutes.Width = 60;
            // Changing the minutes also goes through Filter_Changed, which copies the value into
            // the selected HoldOnAfterCleaned filter.
            m_HoldOnMinutes.ValueChanged += new EventHandler(Filter_Changed);
            m_LevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // -1 stands for no level filter. Level_Changed and UpdateToolStrip map it to
            // IsFilteralarmLevel being false.
            m_LevelComboBox.Items.Add(new DisplayBinding<int>("全部级别", -1));
            m_LevelComboBox.Items.Add(new DisplayBinding<int>("高", (int)AlarmLevel.High));
            m_LevelComboBox.Items.Add(new DisplayBinding<int>("中", (int)AlarmLevel.Middle));
            m_LevelComboBox.Items.Add(new DisplayBinding<int>("低", (int)AlarmLevel.Low));
            // Set before Level_Changed is attached, so this initial choice triggers nothing.
            m_LevelComboBox.SelectedIndex = 0;
            m_LevelComboBox.SelectedIndexChanged += new EventHandler(Level_Changed);
            m_ReportButton.Text = "报表";
            m_ReportButton.CheckOnClick = true;
            m_ReportButton.CheckedChanged += new EventHandler(Report_CheckedChanged);
            m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_ToolStrip.Items.Add(new ToolStripLabel("显示方式:"));
            m_ToolStrip.Items.Add(m_FilterComboBox);
            m_ToolStrip.Items.Add(new ToolStripControlHost(m_HoldOnMinutes));
            m_ToolStrip.Items.Add(new ToolStripLabel("分钟"));
            m_ToolStrip.Items.Add(new ToolStripSeparator());
            m_ToolStrip.Items.Add(m_LevelComboBox);
            m_ToolStrip.Items.Add(new ToolStripSeparator());
            m_ToolStrip.Items.Add(m_ReportButton);
            m_ToolStrip.Items.Add(m_DeviceLabel);

            this.Controls.Add(m_Content);
            this.Controls.Add(m_ToolStrip);

            // ModuleManager.Instance holds these handlers and so keeps the panel reachable until
            // Dispose removes them.
            ModuleManager.Instance.AlarmRaised += new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
            ModuleManager.Instance.AlarmAffirmed += new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
            ModuleManager.Instance.FilterRefreshed += new EventHandler<EventArgs>(Module_Changed);
            ModuleManager.Instance.Logined += new EventHandler<EventArgs>(Module_Logined);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Module_Changed);
            // Subscribed here as well as on every login, so a panel created after login still
            // receives filter changes.
            SubscribeFilterService();
        }

        #region 告警视图调用的方法

        /// <summary>
        /// 只显示指定设备的告警；传入null时显示所有设备的告警。
        /// </summary>
        public void ShowAlarms(Device device)
        {
            // RefreshAlarms compares alarm.Device with this value using !=, so pass the same
            // Device object that the alarms refer to.
            m_Device = device;
            m_DeviceLabel.Text = device == null ? "" : "设备: " + device.Name;
            RefreshAlarms();
        }

        /// <summary>
        /// 以报表方式显示当前列表中的告警。
        /// </summary>
        public void ShowReport()
        {
            // Column names come from the list headers, so the table has the same eight columns, in
            // the same order, that CreateItem fills.
            DataTable table = new DataTable("Alarms");
            foreach (ColumnHeader column in AlarmsListView.Columns)
            {
                table.Columns.Add(column.Text);
            }
            foreach (ListViewItem item in AlarmsListView.Items)
            {
                DataRow row = table.NewRow();
                // Bounded by both counts, so an item with fewer sub-items leaves its remaining
                // cells null instead of throwing.
                for (int i = 0; i < table.Columns.Count && i < item.SubItems.Count; i++)
                {
                    row[i] = item.SubItems[i].Text;
                }
                table.Rows.Add(row);
            }
            reportViewer.LocalReport.DisplayName = "告警列表";
            reportViewer.LocalReport.DataSources.Clear();
            // Cleared first so that repeated calls do not register a second source named Alarms.
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("Alarms", table));
            reportViewer.RefreshReport();
            // Bringing the viewer to the front puts it at child index 0, which RefreshAlarms
            // checks to keep the report current.
            reportViewer.BringToFront();
            // Updates the button without letting Report_CheckedChanged call ShowReport again.
            SetReportChecked(true);
        }

        /// <summary>
        /// 是否只显示FilteralarmLevel级别的告警。
        /// </summary>
        public bool IsFilteralarmLevel
        {
            get { return m_IsFilteralarmLevel; }
            set
            {
                m_IsFilteralarmLevel = value;
                // Each assignment refreshes at once. Level_Changed therefore writes the level
                // field first and sets this property last, so only one refresh runs.
                RefreshAlarms();
            }
        }

        /// <summary>
        /// IsFilteralarmLevel为true时显示的告警级别。
        /// </summary>
        public AlarmLevel FilteralarmLevel
        {
            get { return m_FilteralarmLevel; }
            set
            {
                m_FilteralarmLevel = value;
                RefreshAlarms();
            }
        }

        #endregion

        #region 刷新告警列表

        private void SubscribeFilterService()
        {
            // 注销时AlarmListShowFilterService清空OnFilterChanged的订阅者，所以每次登录后重新订阅。
            AlarmListShowFilterService.OnFilterChanged -= new EventHandler(Module_Changed);
            // Removing before adding leaves exactly one handler even when this runs again in the
            // same session, so one event never queues two refreshes.
            AlarmListShowFilterService.OnFilterChanged += new EventHandler(Module_Changed);
            AlarmListShowFilterService.OnTimerRemoveAlarm -= new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
            AlarmListShowFilterService.OnTimerRemoveAlarm += new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
        }

        private void Module_Logined(object sender, EventArgs e)
        {
            // Filters are recreated on login, so the old combo items are dropped at the next
            // UpdateToolStrip.
            m_FilterItemsChanged = true;
            SubscribeFilterService();
            Module_Changed(sender, e);
        }

        private void Module_AlarmChanged(object sender, AlarmEventArgs e)
        {
            Module_Changed(sender, e);
        }

        /// <summary>
        /// 事件可能来自通讯线程；刷新排到界面线程上，在其它处理者（包括AlarmListShowFilterService）之后执行。
        /// </summary>
        private void Module_Changed(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle. Before the handle exists nothing is queued, and
            // OnHandleCreated does the first refresh instead.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            this.BeginInvoke(new MethodInvoker(RefreshAlarms));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshAlarms();
        }

        private void RefreshAlarms()
        {
            // A queued call can still run after the panel has been disposed.
            if (this.IsDisposed)
            {
                return;
            }
            // The toolbar is synced first, so the filter it shows matches the list being built.
            UpdateToolStrip();

            IList<Alarm> list = AlarmListShowFilterService.AlarmList;
            Alarm[] alarms;
            // The list is copied while holding its lock, and the loop then works on the snapshot
            // without holding the lock.
            lock (list)
            {
                alarms = new Alarm[list.Count];
                list.CopyTo(alarms, 0);
            }

            // The selection is captured as alarm objects before Clear. Each new item is reselected
            // if its alarm was among them.
            List<object> selected = new List<object>();
            foreach (ListViewItem item in AlarmsListView.SelectedItems)
            {
                selected.Add(item.Tag);
            }

            // BeginUpdate and EndUpdate suppress repainting during the rebuild, and finally
            // ensures painting resumes even if building an item throws.
            AlarmsListView.BeginUpdate();
            try
            {
                AlarmsListView.Items.Clear();
                foreach (Alarm alarm in alarms)
                {
                    if (m_Device != null && alarm.Device != m_Device)
                    {
                        continue;
                    }
                    // Applied before the level check, so a user-configured level decides both the
                    // filtering and the icon.
                    AlarmLevelConfigForm.ApplyLevel(alarm);
                    if (m_IsFilteralarmLevel && alarm.Level != m_FilteralarmLevel)
                    {
                        continue;
                    }
                    ListViewItem item = CreateItem(alarm);
                    AlarmsListView.Items.Add(item);
                    item.Selected = selected.Contains(alarm);
                }
            }
            finally
            {
                AlarmsListView.EndUpdate();
            }

            // If the report is on top, it is rebuilt from the new items so that both views agree.
            if (m_Content.Controls.GetChildIndex(reportViewer) == 0)
            {
                ShowReport();
            }
        }

        /// <summary>
        /// 图标：0警告(中)，1错误(高)，2信息(低)；状态图标：0已确认，1已清除。
        /// </summary>
        private ListViewItem CreateItem(Alarm alarm)
        {
            ListViewItem item = new ListViewItem(GetLevelText(alarm.Level));
            switch (alarm.Level)
            {
                case AlarmLevel.High:
                    item.ImageIndex = 1;
                    break;
                case AlarmLevel.Middle:
                    item.ImageIndex = 0;
                    break;
                default:
                    item.ImageIndex = 2;
                    break;
            }
            // Cleaned takes precedence over affirmed; an alarm that is neither gets no state icon.
            if (alarm.State.Cleaned)
            {
                item.StateImageIndex = 1;
            }
            else if (alarm.State.Affirmed)
            {
                item.StateImageIndex = 0;
            }
            item.SubItems.Add(alarm.Device == null ? "" : alarm.Device.Name);
            item.SubItems.Add(alarm.Fault == null ? "" : alarm.Fault.Name);
            item.SubItems.Add(alarm.DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            item.SubItems.Add(alarm.State.Affirmed ? "已确认" : "未确认");
            item.SubItems.Add(alarm.AffirmedUser == null ? "" : alarm.AffirmedUser.Name);
            // DateTime.MinValue marks an unset time. For example, an affirmed alarm whose
            // AffirmedDateTime is MinValue shows an empty cell here rather than 0001-01-01
            // 00:00:00.
            item.SubItems.Add(alarm.State.Affirmed && alarm.AffirmedDateTime != DateTime.MinValue ? alarm.AffirmedDateTime.ToString("yyyy-MM-dd HH:mm:ss") : "");
            item.SubItems.Add(alarm.State.Cleaned && alarm.CleanedDateTime != DateTime.MinValue ? alarm.CleanedDateTime.ToString("yyyy-MM-dd HH:mm:ss") : "");
            // The alarm itself is the tag, and the selection restore in RefreshAlarms compares
            // these tags.
            item.Tag = alarm;
            return item;
        }

        /// <summary>
        /// Any level other than High and Middle, including an undefined value, reads as 低.
        /// </summary>
        internal static string GetLevelText(AlarmLevel level)
        {
            switch (level)
            {
                case AlarmLevel.High:
                    return "高";
                case AlarmLevel.Middle:
                    return "中";
                default:
                    return "低";
            }
        }

        #endregion

        #region 工具栏

        /// <summary>
        /// 使工具栏显示当前的显示方式、保持时间和级别过滤。
        /// </summary>
        private void UpdateToolStrip()
        {
            // Held for the whole method, so assigning SelectedItem or Value below does not
            // re-enter Filter_Changed or Level_Changed.
            m_Updating = true;
            try
            {
                if (m_FilterItemsChanged)
                {
                    m_FilterComboBox.Items.Clear();
                    m_FilterItemsChanged = false;
                }
                // Filled only when empty, from the service's filters as they are at that moment.
                if (m_FilterComboBox.Items.Count == 0)
                {
                    foreach (ICanShow filter in AlarmListShowFilterService.AllFilter)
                    {
                        m_FilterComboBox.Items.Add(new DisplayBinding<ICanShow>(filter.Name, filter));
                    }
                }
                ICanShow current = AlarmListShowFilterService.CurrentFilter;
                foreach (DisplayBinding<ICanShow> binding in m_FilterComboBox.Items)
                {
                    // Matched by ID, so an entry is selected even when it holds a different object
                    // with the current filter's ID. If no entry matches, the old selection stays.
                    if (binding.Value.ID == current.ID)
                    {
                        m_FilterComboBox.SelectedItem = binding;
                    }
                }
                m_HoldOnMinutes.Enabled = current is HoldOnAfterCleaned;
                if (current is HoldOnAfterCleaned)
                {
                    // NumericUpDown.Value throws outside Minimum and Maximum. For example, a
                    // HoldOnTime of 2000 shows as 1440, and -5 shows as 0.
                    m_HoldOnMinutes.Value = Math.Max(m_HoldOnMinutes.Minimum, Math.Min(m_HoldOnMinutes.Maximum, (current as HoldOnAfterCleaned).HoldOnTime));
                }
                // -1 selects 全部级别 when no level filter is active.
                int level = m_IsFilteralarmLevel ? (int)m_FilteralarmLevel : -1;
                foreach (DisplayBinding<int> binding in m_LevelComboBox.Items)
                {
                    if (binding.Value == level)
                    {
                        m_LevelComboBox.SelectedItem = binding;
                    }
                }
                // Report mode is read from the z-order rather than stored separately.
                m_ReportButton.Checked = m_Content.Controls.GetChildIndex(reportViewer) == 0;
            }
            finally
            {
                m_Updating = false;
            }
        }

        private void Filter_Changed(object sender, EventArgs e)
        {
            DisplayBinding<ICanShow> binding = m_FilterComboBox.SelectedItem as DisplayBinding<ICanShow>;
            if (m_Updating || binding == null)
            {
                return;
            }
            // The minutes box is written into the filter only when the selected filter is a
            // HoldOnAfterCleaned.
            HoldOnAfterCleaned holdOn = binding.Value as HoldOnAfterCleaned;
            if (holdOn != null)
            {
                holdOn.HoldOnTime = (int)m_HoldOnMinutes.Value;
            }
            AlarmListShowFilterService.CurrentFilter = binding.Value;
            RefreshAlarms();
        }

        private void Level_Changed(object sender, EventArgs e)
        {
            DisplayBinding<int> binding = m_LevelComboBox.SelectedItem as DisplayBinding<int>;
            if (m_Updating || binding == null)
            {
                return;
            }
            if (binding.Value < 0)
            {
                IsFilteralarmLevel = false;
            }
            else
            {
                // The field is written directly so that only the IsFilteralarmLevel setter
                // triggers a refresh.
                m_FilteralarmLevel = (AlarmLevel)binding.Value;
                IsFilteralarmLevel = true;
            }
        }

        private void Report_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Updating)
            {
                return;
            }
            if (m_ReportButton.Checked)
            {
                ShowReport();
            }
            else
            {
                // Unchecking returns the list to index 0, so RefreshAlarms stops rebuilding the
                // report.
                AlarmsListView.BringToFront();
            }
        }

        private void SetReportChecked(bool value)
        {
            m_Updating = true;
            m_ReportButton.Checked = value;
            m_Updating = false;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // New delegate instances work for removal because delegates with the same target
                // and method compare equal.
                ModuleManager.Instance.AlarmRaised -= new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
                ModuleManager.Instance.AlarmAffirmed -= new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
                ModuleManager.Instance.FilterRefreshed -= new EventHandler<EventArgs>(Module_Changed);
                ModuleManager.Instance.Logined -= new EventHandler<EventArgs>(Module_Logined);
                ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Module_Changed);
                AlarmListShowFilterService.OnFilterChanged -= new EventHandler(Module_Changed);
                AlarmListShowFilterService.OnTimerRemoveAlarm -= new EventHandler<AlarmEventArgs>(Module_AlarmChanged);
            }
            base.Dispose(disposing);
        }
    }
}
