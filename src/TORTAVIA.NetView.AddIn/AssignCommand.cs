/*
 * Two menu commands act on the DataGridView that owns them. One sets the second cell (index 1) of
 * every row to true, and the other sets it to false.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    public class Assign2AllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            DataGridView view = this.Owner as DataGridView;
            if (view != null)
            {
                foreach (DataGridViewRow row in view.Rows)
                {
                    // Index 1 is the second column, so a row with fewer than two cells throws.
                    row.Cells[1].Value = true;
                }
            }
        }
    }
    public class BackFromAllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            DataGridView view = this.Owner as DataGridView;
            if (view != null)
            {
                foreach (DataGridViewRow row in view.Rows)
                {
                    row.Cells[1].Value = false;
                }
            }
        }
    }
}
