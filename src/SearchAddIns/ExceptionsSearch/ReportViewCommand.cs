/*
 * Toolbar command that switches the exceptions search control between report and list views, then
 * relabels its own button to offer the other view.
 */
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using System.Windows.Forms;

namespace SearchAddIns.ExceptionsSearch
{
    class ReportViewCommand : AbstractCheckableMenuCommand
    {

        public override void Run()
        {
            ToolStripButton button = this.Owner as ToolStripButton;
            ExceptionsSearchCtrl searchCtrl = ExceptionsSearchViewContent.Instance.Control as ExceptionsSearchCtrl;
            bool reportView = searchCtrl.ShowReportView();
            // ShowReportView returns true when the report is now shown, so the button then offers
            // the list view; when it returns false, the button offers the report.
            if (reportView == true)
            {
                button.Text = (string)ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowList");
                button.ToolTipText = (string)ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowList");
            }
            else
            {
                button.Text = (string)ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowReport");
                button.ToolTipText = (string)ResourceService.GetString("SearchAddIns.ExceptionSearch.ShowReport");
            }
        }
    }
}
