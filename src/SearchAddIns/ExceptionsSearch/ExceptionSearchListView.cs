/*
 * Collects the exception rows returned for each queried device into one all-string table, turning
 * codes into display text on the way in, and keeps m_Shown as the subset currently on screen. The
 * list view and the report are both built from m_Shown. UpdateList appends rows to the table and
 * the list, UpdateListViewBySql replaces the subset with a filter result, and ShowReportViewer
 * copies that subset into the report. Rows keep accumulating across calls until ResetDatatable
 * replaces the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.ExceptionsSearch
{
    /// <summary>
    /// 异常查询结果：各设备的应答行累积在一张表里，列表显示其中按设备过滤后的行，报表显示同样的行。
    /// </summary>
    public class ExceptionSearchListView : UserControl
    {
        public ListView lvResultShow = new ListView();
        private ReportViewer reportViewer = new ReportViewer();
        private DataTable m_Result;
        /// <summary>
        /// Holds the rows currently displayed, starting empty. It is also the report's source, so
        /// it has to stay in step with the list items.
        /// </summary>
        private DataRow[] m_Shown = new DataRow[0];
        /// <summary>
        /// Holds distinct device IDs in first-seen order. It can contain an empty string when a row
        /// has no device_id and the owner is not a Device.
        /// </summary>
        private List<string> m_ResultIdList = new List<string>();
        private bool m_ShowReport;

        /// <summary>
        /// 结果表的列（device_id 供按设备过滤）
        /// </summary>
        private static readonly string[][] Columns = new string[][]
        {
            new string[] { "device_id", "设备ID" },
            new string[] { "device_name", "设备名称" },
            new string[] { "exception_type", "异常类型" },
            new string[] { "exception_level", "级别" },
            new string[] { "exception_state", "异常状态" },
            new string[] { "occur_time", "发生时间" },
            new string[] { "clear_time", "清除时间" },
            new string[] { "affirm_state", "确认状态" },
            new string[] { "confirm_user", "确认人" },
            new string[] { "confirm_time", "确认时间" },
        };

        public ExceptionSearchListView()
        {
            lvResultShow.Dock = DockStyle.Fill;
            lvResultShow.View = View.Details;
            lvResultShow.FullRowSelect = true;
            lvResultShow.GridLines = true;
            lvResultShow.HideSelection = false;
            // Index 0 (device_id) gets no list column, so list column k shows Columns[k + 1]. The
            // device name column is the wider one.
            for (int i = 1; i < Columns.Length; i++)
            {
                lvResultShow.Columns.Add(Columns[i][1], i == 1 ? 120 : 100);
            }
            reportViewer.Dock = DockStyle.Fill;
            reportViewer.Visible = false;
            Controls.Add(lvResultShow);
            Controls.Add(reportViewer);
            // Builds the table schema so UpdateList can add rows before any explicit reset.
            ResetDatatable();
        }

        /// <summary>
        /// 有查询结果的设备 ID
        /// </summary>
        public List<string> ResultIdList
        {
            get { return m_ResultIdList; }
        }

        /// <summary>
        /// 显示报表（true）还是列表（false）
        /// </summary>
        public bool ShowReport
        {
            get { return m_ShowReport; }
            set
            {
                // This only swaps which control is visible. Report content is rebuilt by
                // ShowReportViewer, which UpdateList and UpdateListViewBySql call while this flag
                // is true.
                m_ShowReport = value;
                reportViewer.Visible = value;
                lvResultShow.Visible = !value;
            }
        }

        /// <summary>
        /// 清空结果
        /// </summary>
        public void ResetDatatable()
        {
            // Replaces the table with an empty one where every column, device_id included, holds
            // strings.
            m_Result = new DataTable("Exceptions");
            foreach (string[] column in Columns)
            {
                m_Result.Columns.Add(column[0], typeof(string));
            }
            m_Shown = new DataRow[0];
            m_ResultIdList.Clear();
            lvResultShow.Items.Clear();
        }

        /// <summary>
        /// 加入一个设备的应答行（owner 为查询的设备）
        /// </summary>
        public void UpdateList(DataTable dt, object owner)
        {
            Device device = owner as Device;
            // Starts from the current subset and appends every new row to it, so new rows are
            // shown whatever filter was applied before.
            List<DataRow> shown = new List<DataRow>(m_Shown);
            foreach (DataRow row in dt.Rows)
            {
                string deviceId = Field(row, "device_id");
                // Rows without a device_id column read as an empty string here and are credited to
                // the queried device.
                if (deviceId.Length == 0 && device != null)
                {
                    deviceId = device.ID;
                }
                DataRow r = m_Result.NewRow();
                r["device_id"] = deviceId;
                // Uses the owner's name directly when the row belongs to it. Otherwise it looks
                // the ID up and falls back to the raw ID.
                r["device_name"] = device != null && device.ID == deviceId ? device.Name : DeviceName(deviceId);
                r["exception_type"] = FaultName(Field(row, "exception_type"));
                r["exception_level"] = LevelName(Field(row, "exception_level"));
                // Only "0" counts as cleared; any other value, empty included, shows as abnormal.
                // In the same way, only "1" counts as confirmed two lines below.
                r["exception_state"] = Field(row, "exception_state") == "0" ? "已清除" : "异常";
                r["occur_time"] = Field(row, "occur_time");
                r["clear_time"] = Field(row, "clear_time");
                r["affirm_state"] = Field(row, "affirm_state") == "1" ? "已确认" : "未确认";
                string user = Field(row, "user_name");
                // A non-empty user_name column wins over confirm_user.
                r["confirm_user"] = user.Length > 0 ? user : Field(row, "confirm_user");
                r["confirm_time"] = Field(row, "confirm_time");
                m_Result.Rows.Add(r);
                shown.Add(r);
                AddItem(r);
                if (!m_ResultIdList.Contains(deviceId))
                {
                    m_ResultIdList.Add(deviceId);
                }
            }
            m_Shown = shown.ToArray();
            // The report is rebuilt only while it is the visible view.
            if (m_ShowReport)
            {
                ShowReportViewer();
            }
        }

        /// <summary>
        /// 只显示满足过滤条件的行（如 device_id in ('1','2')），空串显示全部
        /// </summary>
        public void UpdateListViewBySql(string filter)
        {
            // DataTable.Select with an empty filter returns every row, and "device_id in
            // ('1','2')" keeps the rows of those two devices. An invalid expression throws before
            // the list is touched.
            m_Shown = m_Result.Select(filter);
            // BeginUpdate and EndUpdate stop the list redrawing for each item while it is
            // refilled.
            lvResultShow.BeginUpdate();
            lvResultShow.Items.Clear();
            foreach (DataRow row in m_Shown)
            {
                AddItem(row);
            }
            lvResultShow.EndUpdate();
            if (m_ShowReport)
            {
                ShowReportViewer();
            }
        }

        /// <summary>
        /// 用列表当前显示的行刷新报表
        /// </summary>
        public void ShowReportViewer()
        {
            // Clone copies only the schema, and ImportRow then copies each shown row in. This
            // keeps m_Result untouched by the column removal and renaming below.
            DataTable table = m_Result.Clone();
            foreach (DataRow row in m_Shown)
            {
                table.ImportRow(row);
            }
            // The report gets no device ID column, and every other column is renamed to its
            // caption.
            table.Columns.Remove("device_id");
            for (int i = 1; i < Columns.Length; i++)
            {
                table.Columns[Columns[i][0]].ColumnName = Columns[i][1];
            }
            reportViewer.LocalReport.DisplayName = "设备异常报表";
            reportViewer.LocalReport.DataSources.Clear();
            // The data source name matches the table name given in ResetDatatable.
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("Exceptions", table));
            reportViewer.RefreshReport();
        }

        private void AddItem(DataRow row)
        {
            // The item text is device_name and the subitems start at Columns[2], matching the list
            // columns added in the constructor. Tag keeps the DataRow.
            ListViewItem item = new ListViewItem(row["device_name"].ToString());
            for (int i = 2; i < Columns.Length; i++)
            {
                item.SubItems.Add(row[Columns[i][0]].ToString());
            }
            item.Tag = row;
            lvResultShow.Items.Add(item);
        }

        private static string Field(DataRow row, string column)
        {
            // A missing column reads as an empty string, so callers test Length instead of
            // handling absent fields.
            return row.Table.Columns.Contains(column) ? row[column].ToString() : "";
        }

        private static string DeviceName(string deviceId)
        {
            SubItem item = TORTAVIA.NetView.Utility.Base.ModuleManagerHelper.SingleOf(deviceId);
            return item == null ? deviceId : item.Name;
        }

        private static string FaultName(string faultId)
        {
            // Scans the faults in order, comparing each ID as a string. An unknown ID is shown as
            // given.
            foreach (FaultType fault in Alarm.Faults)
            {
                if (Convert.ToString(fault.ID) == faultId)
                {
                    return fault.Name;
                }
            }
            return faultId;
        }

        private static string LevelName(string level)
        {
            int value;
            // Only integers defined in FaultType.Level get the enum member name. Anything else,
            // empty included, is shown unchanged.
            if (int.TryParse(level, out value) && Enum.IsDefined(typeof(FaultType.Level), value))
            {
                return ((FaultType.Level)value).ToString();
            }
            return level;
        }
    }
}
