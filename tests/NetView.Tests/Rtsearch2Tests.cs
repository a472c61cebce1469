/*
 * These UI tests drive each search view of the search menu against the sample data and the server
 * stub. `Open` waits for login, clicks the menu and waits for the workbench to show the view.
 * `Search` then ticks one device, fills the two time pickers and clicks the search button. That
 * click is posted so it can block in a modal message box or progress dialog while the test thread
 * keeps polling. `Rows` and `Row` read the result list. `RaisedClearedAcknowledged` makes a fresh
 * record through the server so it can be searched for.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy.DllImport;
using Xunit;
using static NetView.Tests.App;

namespace NetView.Tests
{
    /// <summary>
    /// The searches of the 查询 menu, each through its view's device tree, time range and 查询 button: the records of
    /// the sample data for yesterday, none ten days ago, and an end before the start refused with a message box.
    /// </summary>
    public class Rtsearch2Tests
    {
        /// <summary>
        /// Both dates are fixed when the class is first used, so every test in it shares the same
        /// day; `Empty` lies ten days back.
        /// </summary>
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1), Empty = DateTime.Today.AddDays(-10);

        /// <summary>
        /// `WaitFor` polls until `view` is assigned inside its predicate; a view already open in
        /// the workbench is found again, not reopened.
        /// </summary>
        static Control Open<T>(string menu) where T : ICSharpCode.SharpDevelop.Gui.IViewContent
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            App.Run(() => App.Menu("Search", menu).PerformClick());
            T view = default(T);
            Assert.True(App.WaitFor(() => (view = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection.OfType<T>().FirstOrDefault()) != null), "no " + typeof(T).Name);
            return App.Run(() => view.Control);
        }

        /// <summary>
        /// Walks the whole tree depth-first, ticking only nodes whose `Tag` is the `Device` with
        /// that ID and unticking the rest. A null ID unticks every node. A node's state is written
        /// only when it differs.
        /// </summary>
        static void Tick(TreeNodeCollection nodes, string deviceId)
        {
            foreach (TreeNode n in nodes)
            {
                bool on = deviceId != null && n.Tag is Device && ((Device)n.Tag).ID == deviceId;
                if (n.Checked != on) n.Checked = on;
                Tick(n.Nodes, deviceId);
            }
        }

        /// <summary>
        /// Ticks only the device (none: null) in the view's tree, sets the first time range and clicks 查询.
        /// Returns the message box's text, or null once the search is done (progress dialog closed).
        /// </summary>
        static string Search(Control view, string deviceId, DateTime begin, DateTime end)
        {
            // A null device leaves the tree untouched, as for the log search.
            if (deviceId != null)
            {
                // The tree may still be empty when the view opens, and ticking then would tick
                // nothing.
                Assert.True(App.WaitFor(() => Find<TreeView>(view).Nodes.Count > 0));
                App.Run(() => Tick(Find<TreeView>(view).Nodes, deviceId));
            }
            App.Run(() =>
            {
                DateTimePicker[] range = new DateTimePicker[0];
                // Climbs from the first picker's parent until one container holds at least two
                // enabled pickers. Sorting them by `Left` makes `range[0]` the leftmost, which
                // gets the begin time.
                for (Control c = Find<DateTimePicker>(view).Parent; range.Length < 2; c = c.Parent)
                    range = c.Controls.OfType<DateTimePicker>().Where(p => p.Enabled).OrderBy(p => p.Left).ToArray();
                range[0].Value = begin;
                range[1].Value = end;
            });
            bool done = false;
            // The click is posted rather than run, because it may block in a modal form. `done`
            // becomes true only once `PerformClick` returns.
            App.Run(() => view.BeginInvoke((MethodInvoker)(() => { Find<Button>(view, b => b.Text == "查询").PerformClick(); done = true; })));
            Form box = null;
            // Stops on whichever comes first: a visible message box, the click returning, or the
            // progress dialog reporting completion while still shown.
            Assert.True(App.WaitFor(() => (box = App.OpenForms("MessageBoxForm").FirstOrDefault(f => f.Visible)) != null
                || done || WaitingForm.Instance.Visible && WaitingForm.Instance.Completed));
            string text = null;
            if (box != null)
            {
                text = App.Run(() =>
                {
                    // Mono's message box paints its text itself
                    string shown = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
                    // Closing the box lets the posted click return.
                    box.Close();
                    return shown;
                });
            }
            else
            {
                // A progress dialog still shown after completion is closed here so the click can
                // return.
                App.Run(() => { if (WaitingForm.Instance.Visible) WaitingForm.Instance.Close(); });
            }
            // a modal form is left only when the click returns: the next search can then show one again
            Assert.True(App.WaitFor(() => done));
            return text;
        }

        /// <summary>The times in a column of the result list.</summary>
        static DateTime[] Rows(ListView list, int column)
        {
            // Every cell of the column must parse as a date, or `DateTime.Parse` throws.
            return App.Run(() => list.Items.Cast<ListViewItem>().Select(i => DateTime.Parse(i.SubItems[column].Text)).ToArray());
        }

        /// <summary>The texts of the result list's row of the fault.</summary>
        static string[] Row(ListView list, string fault)
        {
            // Column 1 holds the fault text; `Single` throws if no row or several rows match.
            return App.Run(() => list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray()).Single(r => r[1] == fault));
        }

        /// <summary>Raises an alarm or exception of the device from the server, clears it, then acknowledges it; returns it.</summary>
        static Alarm RaisedClearedAcknowledged(string deviceId, string faultId, Action raise, Action clear)
        {
            // Read on the UI thread, since the office tree belongs to it.
            Device device = App.Run(() => ModuleManager.Instance.RootOffice.GetItems<Device>().Single(d => d.ID == deviceId));
            Alarm alarm = null;
            raise();
            // The alarm appears once the server's raise reaches the client; it is matched by fault
            // ID.
            Assert.True(App.WaitFor(() => (alarm = device.Alarms.FirstOrDefault(a => a.Fault.ID == faultId)) != null));
            clear();
            // Waiting for the clear to arrive before acknowledging gives the record both a clear
            // time and an acknowledger.
            Assert.True(App.WaitFor(() => !device.Alarms.Contains(alarm)));
            App.Run(alarm.DoAffirm);
            return alarm;
        }

        static void Refused(Control view, string deviceId)
        {
            // The begin time is one hour after the end time, so the search must refuse.
            Assert.Contains("开始时间不能晚于结束时间", Search(view, deviceId, Yesterday.AddHours(1), Yesterday));
            // `Search` closed the box, and no other one may be left open.
            Assert.DoesNotContain(App.OpenForms("MessageBoxForm"), f => f.Visible);
        }

        [Fact]
        public void AlarmSearchFindsTheCamerasAlarmsOfTheRange()
        {
            Control view = Open<SearchAddIns.AlarmSearch.AlarmViewContent>("AlarmSearch");
            ListView list = App.Run(() => Find<ListView>(view));
            try
            {
                // Yesterday 00:00 through yesterday 23:59:59, since `Today.AddSeconds(-1)` is the
                // last second of yesterday. Column 3 then holds the single sample alarm, at 20:00.
                Assert.Null(Search(view, "300001", Yesterday, DateTime.Today.AddSeconds(-1)));
                Assert.Equal(new[] { Yesterday.AddHours(20) }, Rows(list, 3));
                // A one-day window ten days back must return an empty list.
                Assert.Null(Search(view, "300001", Empty, Empty.AddDays(1)));
                Assert.Empty(Rows(list, 0));
                Refused(view, "300001");

                // An alarm raised, cleared and then acknowledged in the run: its own time, its clear time, who acknowledged it.
                Alarm alarm = RaisedClearedAcknowledged("300001", "7", () => CmsServer.RaiseAlarm("2001", 1, "7", 3), () => CmsServer.ClearAlarm("2001", 1, "7"));
                // From the alarm's own time up to 23:59:59 today.
                Assert.Null(Search(view, "300001", alarm.DateTime, DateTime.Today.AddDays(1).AddSeconds(-1)));
                string[] row = Row(list, "视频遮挡");
                // Column 3 is the alarm time, column 4 the clear time and column 6 the
                // acknowledging user.
                Assert.Equal(alarm.DateTime, DateTime.Parse(row[3]));
                Assert.True(DateTime.Parse(row[4]) >= alarm.DateTime);
                Assert.Equal("admin", row[6]);
            }
            finally
            {
                // The view stays open in the workbench, so the ticks are cleared for whichever
                // test opens it next.
                App.Run(() => Tick(Find<TreeView>(view).Nodes, null));
                RtalarmsTests.ClosePopups();
            }
        }

        [Fact]
        public void ExceptionSearchFindsTheDevicesExceptionsOfTheRangeAndShowsThemInTheReport()
        {
            Control view = Open<SearchAddIns.ExceptionsSearch.ExceptionsSearchViewContent>("ExceptionsSearch");
            SearchAddIns.ExceptionsSearch.ExceptionSearchListView result = App.Run(() => Find<SearchAddIns.ExceptionsSearch.ExceptionSearchListView>(view));
            try
            {
                Assert.Null(Search(view, "2001", Yesterday, DateTime.Today.AddSeconds(-1)));
                // The exception list shows its time in column 4; the sample holds one at 10:00
                // yesterday.
                Assert.Equal(new[] { Yesterday.AddHours(10) }, Rows(result.lvResultShow, 4));
                // 显示报表: the report holds the rows found
                ToolStripItem report = App.Run(() => Find<ToolStrip>(view, t => t.Items.ContainsKey("ReportView")).Items["ReportView"]);
                App.Run(() => report.PerformClick());
                Microsoft.Reporting.WinForms.ReportViewer viewer = App.Run(() => Find<Microsoft.Reporting.WinForms.ReportViewer>(result));
                Assert.True(App.Run(() => viewer.Visible && !result.lvResultShow.Visible));
                // The report's first data source is a `DataTable`; its time column must hold the
                // same single row as the list.
                Assert.Equal(new[] { Yesterday.AddHours(10) }, App.Run(() => ((System.Data.DataTable)viewer.LocalReport.DataSources[0].Value).Rows.Cast<System.Data.DataRow>().Select(r => DateTime.Parse(r["发生时间"].ToString())).ToArray()));
                App.Run(() => report.PerformClick());
                Assert.True(App.Run(() => result.lvResultShow.Visible));

                Assert.Null(Search(view, "2001", Empty, Empty.AddDays(1)));
                Assert.Empty(Rows(result.lvResultShow, 4));
                Refused(view, "2001");

                // Exceptions use the same raise, clear and acknowledge path as alarms. Their
                // columns sit one further right: time 4, clear time 5, user 7.
                Alarm exception = RaisedClearedAcknowledged("2001", "102", () => CmsServer.RaiseException("2001", "102", 3), () => CmsServer.ClearException("2001", "102"));
                Assert.Null(Search(view, "2001", exception.DateTime, DateTime.Today.AddDays(1).AddSeconds(-1)));
                string[] row = Row(result.lvResultShow, "内存占用过高");
                Assert.Equal(exception.DateTime, DateTime.Parse(row[4]));
                Assert.True(DateTime.Parse(row[5]) >= exception.DateTime);
                Assert.Equal("admin", row[7]);
            }
            finally
            {
                App.Run(() => Tick(Find<TreeView>(view).Nodes, null));
                RtalarmsTests.ClosePopups();
            }
        }

        [Fact]
        public void LogSearchFindsTheLogsOfTheRange()
        {
            Control view = Open<SearchAddIns.LogSearch.LogSearchViewContent>("LogSearch");
            ListView list = App.Run(() => Find<ListView>(view));
            // Logs are not filtered by device; column 0 holds the one sample log of yesterday at
            // 18:00.
            Assert.Null(Search(view, null, Yesterday, DateTime.Today.AddSeconds(-1)));
            Assert.Equal(new[] { Yesterday.AddHours(18) }, Rows(list, 0));
            Assert.Null(Search(view, null, Empty, Empty.AddDays(1)));
            Assert.Empty(Rows(list, 0));
            Refused(view, null);
        }

        [Fact]
        public void FileSearchFindsTheCamerasRecordFilesOfTheRange()
        {
            Control view = Open<SearchAddIns.FileSearch.FileSearchViewContent>("FileSearch");
            // The file search view is itself a `FileSearchControl`, and its list sits inside a
            // nested list control.
            ListView list = App.Run(() => ((SearchAddIns.FileSearch.FileSearchControl)view).fileSearchListView.listView1);
            try
            {
                Assert.Null(Search(view, "300001", Yesterday, DateTime.Today.AddSeconds(-1)));
                // 23.5 hours after midnight is 23:30 yesterday, shown in column 2.
                Assert.Equal(new[] { Yesterday.AddHours(23.5) }, Rows(list, 2));
                Assert.Null(Search(view, "300001", Empty, Empty.AddDays(1)));
                Assert.Empty(Rows(list, 2));
                Refused(view, "300001");
            }
            finally
            {
                App.Run(() => Tick(Find<TreeView>(view).Nodes, null));
            }
        }
    }
}
