/*
 * Counts device exceptions over a time range and shows the counts as a local report. Statistics
 * sends an exception query with the device left empty and fixed values for level, state,
 * confirmation and type. It then folds each returned row into one output row per device and
 * exception type, turning device IDs and type codes into names where it can. The static Instance
 * points at the most recently built view until that view is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Microsoft.Reporting.WinForms;
using SearchAddIns.AlarmSearch;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.Utility.Base;

namespace SearchAddIns.StatisticsReport
{
    /// <summary>
    /// 统计报表：一段时间内各设备各类异常（告警）的次数、未确认数和未清除数。
    /// 用不带设备的 55125 DEVICE_EXCEPTION_QUERY 查询当前用户可见的全部设备。
    /// </summary>
    [LogoutClosed]
    public class ReportViewContent : AbstractViewContent
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Every constructor sets this, so it tracks the newest view. Dispose clears it only if it
        /// still points at the view being disposed.
        /// </summary>
        private static ReportViewContent m_Instance;
        private Panel m_Control = new Panel();
        private DateTimePicker dtBegin = new DateTimePicker();
        private DateTimePicker dtEnd = new DateTimePicker();
        private Button btnStat = new Button();
        private ReportViewer reportViewer = new ReportViewer();

        public ReportViewContent()
        {
            m_Instance = this;
            TitleName = "统计报表";
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            LogSearch.LogSearchViewContent.AddLabel(top, "开始时间:", 4);
            LogSearch.LogSearchViewContent.InitPicker(top, dtBegin, 64);
            // The default range runs from midnight thirty days ago through 23:59:59 today.
            dtBegin.Value = DateTime.Today.AddDays(-30);
            LogSearch.LogSearchViewContent.AddLabel(top, "结束时间:", 222);
            LogSearch.LogSearchViewContent.InitPicker(top, dtEnd, 282);
            dtEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            btnStat.Text = "统计";
            btnStat.Location = new Point(442, 5);
            btnStat.Click += delegate { Statistics(); };
            top.Controls.Add(btnStat);
            reportViewer.Dock = DockStyle.Fill;
            m_Control.Controls.Add(reportViewer);
            // The report viewer is added before the Top panel so the panel takes its strip first
            // and the viewer fills the rest.
            m_Control.Controls.Add(top);
        }

        public static ReportViewContent Instance
        {
            get { return m_Instance; }
        }

        public override Control Control
        {
            get { return m_Control; }
        }

        /// <summary>
        /// 查询时间段内的全部异常并按设备和类型统计
        /// </summary>
        public void Statistics()
        {
            OtherDeviceAlarmConditions conditions = new OtherDeviceAlarmConditions();
            conditions.Add("device_id", "");
            conditions.Add("occur_time", dtBegin.Value.ToString(TimeFormat));
            conditions.Add("occurend_time", dtEnd.Value.ToString(TimeFormat));
            conditions.Add("exception_level", "0");
            conditions.Add("exception_state", "-1");
            conditions.Add("affirm_state", "-1");
            conditions.Add("exception_type", "0");
            DataSet set;
            try
            {
                set = DataService.Proxy.ProcessToDataSet(conditions.Protocol);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
                return;
            }
            // The table is built even when the query returns nothing, so an empty report replaces
            // the previous one.
            DataTable table = new DataTable("Statistics");
            table.Columns.Add("设备", typeof(string));
            table.Columns.Add("异常类型", typeof(string));
            table.Columns.Add("次数", typeof(int));
            table.Columns.Add("未确认", typeof(int));
            table.Columns.Add("未清除", typeof(int));
            // Maps "deviceId/type" to its output row so repeated pairs add to one row. For
            // example, three rows for device 12 with type 3 share the key "12/3" and give a count
            // of 3.
            Dictionary<string, DataRow> rows = new Dictionary<string, DataRow>();
            DataTable result = set == null ? null : set.Tables[OtherDeviceAlarmConditions.ResultTable];
            if (result != null)
            {
                foreach (DataRow r in result.Rows)
                {
                    string deviceId = r["device_id"].ToString();
                    string type = r["exception_type"].ToString();
                    string key = deviceId + "/" + type;
                    DataRow row;
                    if (!rows.TryGetValue(key, out row))
                    {
                        // The device name comes from the module tree, or the raw ID is used when
                        // the device isn't found there.
                        SubItem device = ModuleManagerHelper.SingleOf(deviceId);
                        row = table.NewRow();
                        row[0] = device == null ? deviceId : device.Name;
                        row[1] = FaultName(type);
                        row[2] = 0;
                        row[3] = 0;
                        row[4] = 0;
                        table.Rows.Add(row);
                        rows.Add(key, row);
                    }
                    // Column values are boxed ints, so each one is unboxed, incremented and stored
                    // again.
                    row[2] = (int)row[2] + 1;
                    // Any affirm_state other than "1" counts as unconfirmed. When this column or
                    // exception_state is absent, the matching count stays 0.
                    if (r.Table.Columns.Contains("affirm_state") && r["affirm_state"].ToString() != "1")
                    {
                        row[3] = (int)row[3] + 1;
                    }
                    // Only an exception_state of exactly "1" adds to the 未清除 column.
                    if (r.Table.Columns.Contains("exception_state") && r["exception_state"].ToString() == "1")
                    {
                        row[4] = (int)row[4] + 1;
                    }
                }
            }
            reportViewer.LocalReport.DisplayName = "设备异常统计 " + dtBegin.Value.ToString(TimeFormat) + " - " + dtEnd.Value.ToString(TimeFormat);
            // Sources are cleared first so each run binds only the new table under the name
            // "Statistics".
            reportViewer.LocalReport.DataSources.Clear();
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("Statistics", table));
            reportViewer.RefreshReport();
        }

        private static string FaultName(string id)
        {
            // A linear search compares each fault ID as text; an unknown code is shown as the code
            // itself.
            foreach (FaultType fault in Alarm.Faults)
            {
                if (Convert.ToString(fault.ID) == id)
                {
                    return fault.Name;
                }
            }
            return id;
        }

        public override void Dispose()
        {
            if (m_Instance == this)
            {
                m_Instance = null;
            }
            // Disposing the panel also disposes the pickers, the button and the report viewer it
            // contains.
            m_Control.Dispose();
            base.Dispose();
        }
    }
}
