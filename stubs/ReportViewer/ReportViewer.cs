// Stand-in for the ReportViewer WinForms control (namespace Microsoft.Reporting.WinForms), written from the callers
// in this repository: a local report whose data sources are tables. RefreshReport shows the report's display name as
// a title and the rows of each data source in a read-only grid below it.
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>A named data source of a report; its value is a DataTable.</summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>A report processed in this process from the data sources it is given.</summary>
    public class LocalReport
    {
        readonly ReportDataSourceCollection dataSources = new ReportDataSourceCollection();

        public LocalReport()
        {
            DisplayName = "";
        }

        public ReportDataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        public string DisplayName { get; set; }
    }

    public class ReportViewer : UserControl
    {
        readonly LocalReport localReport = new LocalReport();
        readonly Label title = new Label();
        readonly FlowLayoutPanel pages = new FlowLayoutPanel();

        public ReportViewer()
        {
            title.Dock = DockStyle.Top;
            title.Height = 32;
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            pages.Dock = DockStyle.Fill;
            pages.FlowDirection = FlowDirection.TopDown;
            pages.WrapContents = false;
            pages.AutoScroll = true;
            Controls.Add(pages);
            Controls.Add(title);
            BackColor = Color.White;
        }

        public LocalReport LocalReport
        {
            get { return localReport; }
        }

        /// <summary>Renders the report again from the current data sources.</summary>
        public void RefreshReport()
        {
            title.Text = localReport.DisplayName;
            pages.Controls.Clear();
            foreach (ReportDataSource source in localReport.DataSources)
            {
                DataTable table = source.Value as DataTable;
                if (table == null) continue;
                DataGridView grid = new DataGridView();
                grid.ReadOnly = true;
                grid.AllowUserToAddRows = false;
                grid.AllowUserToDeleteRows = false;
                grid.RowHeadersVisible = false;
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                grid.BackgroundColor = Color.White;
                grid.DataSource = table;
                grid.Width = System.Math.Max(pages.ClientSize.Width - 24, 200);
                grid.Height = System.Math.Max(pages.ClientSize.Height - 8, 100);
                pages.Controls.Add(grid);
                // under Mono the columns fit their cells only when asked once the grid is placed
                grid.AutoResizeColumns();
            }
        }
    }
}
