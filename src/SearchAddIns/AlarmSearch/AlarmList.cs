/*
 * Builds the alarm search UI in code: a top bar with begin and end pickers, an alarm-type combo
 * and a search button, and below it a result grid that can be swapped for a report. The button
 * only validates and raises BeforeSearch; AlarmControl then builds the conditions and starts the
 * search. Each response reaches AddResult through AlarmViewContent.ShowResult, and the static
 * EndSearch event re-enables the button and refreshes a visible report. Each grid row keeps its
 * AlarmDetail in Tag, which selection and the detail box read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using Microsoft.Reporting.WinForms;
using SearchAddIns.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.AlarmSearch
{
    /// <summary>
    /// 告警查询的条件栏（时间段、告警类型、查询按钮）和结果列表/报表。
    /// 点击查询时检查条件后发出 BeforeSearch，由 AlarmControl 生成条件并查询；结果按行加入列表，
    /// 每行的 Tag 是它的 AlarmDetail。
    /// </summary>
    public class AlarmList : UserControl
    {
        /// <summary>
        /// Shared by the pickers and by Format, so times in the grid, the detail box and the report
        /// all look like the picker text.
        /// </summary>
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private Panel panelCondition = new Panel();
        private DateTimePicker dtBegin = new DateTimePicker();
        private DateTimePicker dtEnd = new DateTimePicker();
        private ComboBox cbAlarmType = new ComboBox();
        public Button button1 = new Button();
        private ListView listView = new ListView();
        private ReportViewer reportViewer = new ReportViewer();
        /// <summary>
        /// Starts empty, and the setter turns null into an empty list, so the Count check in
        /// button1_Click never meets null.
        /// </summary>
        private List<Device> m_SelectedDevices = new List<Device>();

        /// <summary>
        /// 条件检查通过后、查询开始前
        /// </summary>
        public event EventHandler<EventArgs> BeforeSearch;

        public AlarmList()
        {
            panelCondition.Dock = DockStyle.Top;
            panelCondition.Height = 34;
            AddLabel("开始时间:", 4);
            InitPicker(dtBegin, 64);
            // The default span runs from midnight today to 23:59:59, one second before tomorrow
            // starts.
            dtBegin.Value = DateTime.Today;
            AddLabel("结束时间:", 222);
            InitPicker(dtEnd, 282);
            dtEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            AddLabel("告警类型:", 440);
            cbAlarmType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAlarmType.DisplayMember = "Name";
            cbAlarmType.Location = new Point(500, 6);
            cbAlarmType.Width = 130;
            panelCondition.Controls.Add(cbAlarmType);
            button1.Text = "查询";
            button1.Location = new Point(640, 5);
            button1.Click += new EventHandler(button1_Click);
            panelCondition.Controls.Add(button1);

            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.GridLines = true;
            listView.HideSelection = false;
            // The column order must match the order in which AddItem fills sub-items, and
            // RefreshReport copies the headers in this order, so all three change together.
            foreach (string column in new string[] { "设备", "告警类型", "级别", "发生时间", "清除时间", "确认状态", "确认人", "确认时间", "说明" })
            {
                listView.Columns.Add(column, 100);
            }
            listView.DoubleClick += delegate { ShowProperty(); };
            reportViewer.Dock = DockStyle.Fill;
            // The report starts hidden; ShowReport toggles between it and the grid.
            reportViewer.Visible = false;

            // The panel is added last because WinForms docks the last added control first: the Top
            // bar claims its strip, then the Fill controls share what remains.
            Controls.Add(listView);
            Controls.Add(reportViewer);
            Controls.Add(panelCondition);
            InitConbobox();
            // This is a static event, so it holds a reference to this control until Dispose
            // removes the handler.
            SearchManager.EndSearch += new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
        }

        private void AddLabel(string text, int x)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(x, 10);
            panelCondition.Controls.Add(label);
        }

        private void InitPicker(DateTimePicker picker, int x)
        {
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = TimeFormat;
            picker.Location = new Point(x, 6);
            picker.Width = 150;
            panelCondition.Controls.Add(picker);
        }

        #region 条件
        /// <summary>
        /// 查询的时间段和告警类型
        /// </summary>
        public AlarmQuery Detail
        {
            get
            {
                AlarmQuery query = new AlarmQuery();
                query.BeginTime = dtBegin.Value;
                query.EndTime = dtEnd.Value;
                // With no selection the query falls back to AllFaultType, the all-types entry.
                query.AlarmType = cbAlarmType.SelectedItem as IIDName ?? new AllFaultType();
                return query;
            }
        }

        /// <summary>
        /// 设备树中勾选的设备
        /// </summary>
        public List<Device> SelectedDevices
        {
            get { return m_SelectedDevices; }
            set { m_SelectedDevices = value ?? new List<Device>(); }
        }

        /// <summary>
        /// 只有“全部告警”一项
        /// </summary>
        public void InitConbobox()
        {
            cbAlarmType.Items.Clear();
            cbAlarmType.Items.Add(new AllFaultType());
            cbAlarmType.SelectedIndex = 0;
        }

        /// <summary>
        /// 勾选的设备同属一种类型时，列出该类型的告警类型
        /// </summary>
        public void InitConbobox(IDNameCollection<FaultType> faults, Type type)
        {
            cbAlarmType.Items.Clear();
            // Channel devices (EncoderChildrenDevice or any subclass) get AllFaultType as their
            // all-types entry; any other type gets AllExceptionType.
            if (typeof(EncoderChildrenDevice).IsAssignableFrom(type))
            {
                cbAlarmType.Items.Add(new AllFaultType());
            }
            else
            {
                cbAlarmType.Items.Add(new AllExceptionType());
            }
            foreach (FaultType fault in faults)
            {
                cbAlarmType.Items.Add(fault);
            }
            // Index 0 is always the all-types entry added above, so a newly filled list starts
            // unfiltered.
            cbAlarmType.SelectedIndex = 0;
        }

        /// <summary>
        /// 查询告警时刻 time 前后半小时
        /// </summary>
        public void SetTime(DateTime time)
        {
            // Example: an alarm at 10:15:00 searches from 09:45:00 to 10:45:00.
            SetTime(time.AddMinutes(-30), time.AddMinutes(30));
        }

        public void SetTime(DateTime begin, DateTime end)
        {
            dtBegin.Value = begin;
            dtEnd.Value = end;
        }

        void button1_Click(object sender, EventArgs e)
        {
            // Devices are checked first, then the span. A begin time equal to the end time passes.
            if (m_SelectedDevices.Count == 0)
            {
                MessageService.ShowMessage(ResourceService.GetString("SearchAddIns.FileSearch.PleaseChooseDevice"));
                return;
            }
            if (dtBegin.Value > dtEnd.Value)
            {
                MessageService.ShowMessage("开始时间不能晚于结束时间");
                return;
            }
            // The button is disabled only while the BeforeSearch handlers run. The finally block
            // re-enables it even when a handler throws, and the exception still reaches the
            // caller.
            button1.Enabled = false;
            try
            {
                EventHandler<EventArgs> handler = BeforeSearch;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            finally
            {
                button1.Enabled = true;
            }
        }

        void SearchManager_EndSearch(object sender, DisplayStateEventArgs e)
        {
            // EndSearch is static and fires for every search. This test lets through the end of a
            // search in any AlarmViewContent, not only the one that owns this list.
            if (e.IView is AlarmViewContent)
            {
                button1.Enabled = true;
                // A visible report is rebuilt from the grid so that it includes the rows added
                // during the search.
                if (reportViewer.Visible)
                {
                    RefreshReport();
                }
            }
        }
        #endregion

        #region 结果
        public ListView GetListView()
        {
            return listView;
        }

        public void SetContextStrip(ContextMenuStrip strip)
        {
            listView.ContextMenuStrip = strip;
        }

        /// <summary>
        /// 加入一个条件的应答：历史告警（AlarmConditions）或设备异常（OtherDeviceAlarmConditions）
        /// </summary>
        public void AddResult(IConditions condition, DataSet result)
        {
            // Owner is null when it is not a Device, and the rows then show an empty device name.
            Device device = condition.Owner as Device;
            bool isAlarm = condition is AlarmConditions;
            // The condition type picks both the table and, below, the column names: alarm history
            // uses alarm_* names, and device exceptions use exception_*, occur_time and
            // confirm_time.
            DataTable table = result.Tables[isAlarm ? AlarmConditions.ResultTable : OtherDeviceAlarmConditions.ResultTable];
            // The DataSet table indexer gives null for a missing name, so such a response adds
            // nothing.
            if (table == null)
            {
                return;
            }
            listView.BeginUpdate();
            foreach (DataRow row in table.Rows)
            {
                AlarmDetail detail = new AlarmDetail();
                detail.AlarmDevice = device;
                // FindFault gives null for an unknown code, and the row then shows an empty type.
                detail.AlarmType = FindFault(Field(row, isAlarm ? "alarm_flag" : "exception_type"));
                detail.OccurTime = ParseTime(Field(row, isAlarm ? "alarm_time" : "occur_time"));
                detail.ClearTime = ParseTime(Field(row, "clear_time"));
                detail.AffirmTime = ParseTime(Field(row, isAlarm ? "affirm_time" : "confirm_time"));
                detail.Affirmer = Field(row, "user_name");
                int sub;
                // A missing or non-numeric code becomes NO_DETAIL_INFO, which AddItem and
                // ShowProperty show as blank; any other integer is cast to the enum unchanged.
                detail.SubAlarmDetail = int.TryParse(Field(row, isAlarm ? "detail_flag" : "detail_type"), out sub)
                    ? (AlarmDisconnectDetail)sub : AlarmDisconnectDetail.NO_DETAIL_INFO;
                // Only the exact text "1" counts as confirmed; an empty value or a missing column
                // shows as unconfirmed.
                string affirmed = Field(row, "affirm_state") == "1" ? "已确认" : "未确认";
                AddItem(detail, Field(row, isAlarm ? "alarm_level" : "exception_level"), affirmed);
            }
            listView.EndUpdate();
        }

        private void AddItem(AlarmDetail detail, string level, string affirmed)
        {
            ListViewItem item = new ListViewItem(detail.AlarmDevice == null ? "" : detail.AlarmDevice.Name);
            item.SubItems.Add(detail.AlarmType == null ? "" : detail.AlarmType.Name);
            item.SubItems.Add(level);
            item.SubItems.Add(Format(detail.OccurTime));
            item.SubItems.Add(Format(detail.ClearTime));
            item.SubItems.Add(affirmed);
            item.SubItems.Add(detail.Affirmer ?? "");
            item.SubItems.Add(Format(detail.AffirmTime));
            item.SubItems.Add(detail.SubAlarmDetail == AlarmDisconnectDetail.NO_DETAIL_INFO ? "" : detail.GetSubAlarmDetailInfo());
            item.Tag = detail;
            listView.Items.Add(item);
        }

        /// <summary>
        /// A missing column reads as an empty string instead of throwing, and a DBNull value also
        /// converts to an empty string.
        /// </summary>
        private static string Field(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column].ToString() : "";
        }

        private static DateTime? ParseTime(string text)
        {
            DateTime time;
            // Parsed with the invariant culture. Empty or unparsable text gives null, which Format
            // shows as blank.
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time;
            }
            return null;
        }

        private static string Format(DateTime? time)
        {
            return time.HasValue ? time.Value.ToString(TimeFormat) : "";
        }

        private static IIDName FindFault(string id)
        {
            // Compares IDs as strings, so "3" matches a fault whose ID converts to "3"; the first
            // match wins.
            foreach (FaultType fault in Alarm.Faults)
            {
                if (Convert.ToString(fault.ID) == id)
                {
                    return fault;
                }
            }
            return null;
        }

        /// <summary>
        /// 选中行的告警详细信息，没有选中时为 null
        /// </summary>
        public AlarmDetail GetControlDetail()
        {
            // Only the first selected row is used, and a Tag that is not an AlarmDetail also gives
            // null.
            return listView.SelectedItems.Count > 0 ? listView.SelectedItems[0].Tag as AlarmDetail : null;
        }

        /// <summary>
        /// 显示选中行的详细信息
        /// </summary>
        public void ShowProperty()
        {
            AlarmDetail detail = GetControlDetail();
            if (detail == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine("设备: " + (detail.AlarmDevice == null ? "" : detail.AlarmDevice.Name));
            text.AppendLine("告警类型: " + (detail.AlarmType == null ? "" : detail.AlarmType.Name));
            text.AppendLine("发生时间: " + Format(detail.OccurTime));
            text.AppendLine("清除时间: " + Format(detail.ClearTime));
            text.AppendLine("确认人: " + detail.Affirmer);
            text.AppendLine("确认时间: " + Format(detail.AffirmTime));
            if (detail.SubAlarmDetail != AlarmDisconnectDetail.NO_DETAIL_INFO)
            {
                text.AppendLine("说明: " + detail.GetSubAlarmDetailInfo());
            }
            MessageService.ShowMessage(text.ToString());
        }

        /// <summary>
        /// 显示报表（true）或列表（false）
        /// </summary>
        public void ShowReport(bool report)
        {
            reportViewer.Visible = report;
            listView.Visible = !report;
            if (report)
            {
                RefreshReport();
            }
        }

        private void RefreshReport()
        {
            // Builds a new all-string table from the grid every time, with one column per header
            // text and one row per item, so the report shows exactly what the grid shows.
            DataTable table = new DataTable("Alarms");
            foreach (ColumnHeader column in listView.Columns)
            {
                table.Columns.Add(column.Text, typeof(string));
            }
            foreach (ListViewItem item in listView.Items)
            {
                DataRow row = table.NewRow();
                // Bounded by both counts, so a row with fewer sub-items leaves its remaining cells
                // DBNull and extra sub-items are dropped.
                for (int i = 0; i < item.SubItems.Count && i < table.Columns.Count; i++)
                {
                    row[i] = item.SubItems[i].Text;
                }
                table.Rows.Add(row);
            }
            reportViewer.LocalReport.DisplayName = "告警查询报表";
            reportViewer.LocalReport.DataSources.Clear();
            // ReportViewer binds data sources by name, so the local report's dataset must be
            // called "Alarms".
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("Alarms", table));
            reportViewer.RefreshReport();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Without this, the static event would keep calling into the disposed control.
            SearchManager.EndSearch -= new EventHandler<DisplayStateEventArgs>(SearchManager_EndSearch);
            base.Dispose(disposing);
        }
    }
}
