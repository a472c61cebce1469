/*
 * Seven menu commands that act on the rows selected in the TreeListView that owns them, each
 * handing the work to TreeListViewOperation. Every command does nothing unless Owner is a
 * TreeListView with at least one selected row. Select, clear and paste act on every selected row,
 * while copy and the three apply commands use only the first selected row as the source of flags.
 * Paste reuses what the last copy stored, so copy has to run first.
 */
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;

namespace DILinkageNotify
{
    public class SelectAllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                if(tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.SetAll(tv.SelectedItems, true);
            }
        }
    }

    public class ClearAllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.SetAll(tv.SelectedItems, false);
            }
        }
    }

    public class CopyAllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                // Only the first selected row is copied; any other selected rows are ignored.
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.CopyAll(tv.SelectedItems[0]);
            }
        }
    }

    public class StickAllCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                // Pastes the three flags stored by the last copy into each selected row; before
                // any copy this has no effect.
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.StickAll(tv.SelectedItems);
            }
        }
    }

    public class ApplyToEncoderCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                // Walks up from the first selected row to its nearest EncoderDevice node, the row
                // itself included, and gives every camera under that node this row's flags.
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.ApplyToUpperDevice<EncoderDevice>(tv.SelectedItems[0]);
            }
        }
    }

    public class ApplyToOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.ApplyToUpperDevice<Office>(tv.SelectedItems[0]);
            }
        }
    }

    public class ApplyToAllDevicesCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is TreeListView)
            {
                TreeListView tv = this.Owner as TreeListView;
                // Spreads the first selected row's flags to every camera in the whole tree.
                if (tv != null && tv.SelectedItems.Count > 0)
                    TreeListViewOperation.ApplyToAllDevices(tv, tv.SelectedItems[0]);
            }
        }
    }
}
