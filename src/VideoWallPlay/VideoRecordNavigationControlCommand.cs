/*
 * Commands that act on a VideoWallRecordNavigationControl held in Owner. They refresh the file
 * list, switch the list view mode, turn grouping on or off, or run a search. Every command except
 * SearchFileCommand first checks the owner's type and does nothing for any other owner.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace VideoWallPlay
{
    /// <summary>
    /// Description of RefreshCommand.
    /// </summary>
    class RefreshCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Reloads the file list without changing the view mode or grouping.
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                (this.Owner as VideoWallRecordNavigationControl).RefreshFileList();
            }
        }
    }

    /// <summary>
    /// Description of LargeIconCommand.
    /// </summary>
    class LargeIconCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Sets the list view mode directly; the file list is not reloaded.
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                (this.Owner as VideoWallRecordNavigationControl).View = View.LargeIcon;
            }
        }
    }

    /// <summary>
    /// Description of SmallIconCommand.
    /// </summary>
    class SmallIconCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                (this.Owner as VideoWallRecordNavigationControl).View = View.SmallIcon;
            }
        }
    }

    /// <summary>
    /// Description of ListIconCommand.
    /// </summary>
    class ListIconCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                (this.Owner as VideoWallRecordNavigationControl).View = View.List;
            }
        }
    }

    /// <summary>
    /// Description of DetailsCommand.
    /// </summary>
    class DetailsCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            if (this.Owner is VideoWallRecordNavigationControl)
            { 
                (this.Owner as VideoWallRecordNavigationControl).View = View.Details;
            }
        }
    }

    /// <summary>
    /// Description of ListAutoCommand.
    /// </summary>
    class ListAutoCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Grouping is switched off before the view is set to List, so the list shows
            // ungrouped; no file refresh is done.
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                //取消分组情况
                (this.Owner as VideoWallRecordNavigationControl).ShowGroups = false;
                (this.Owner as VideoWallRecordNavigationControl).View = View.List;
            }
        }
    }

    /// <summary>
    /// Description of ListGroupCommand.
    /// </summary>
    class ListGroupCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Unlike ListAutoCommand, this turns grouping on and reloads the file list, leaving
            // the current View unchanged.
            if (this.Owner is VideoWallRecordNavigationControl)
            {
                //启用分组
                (this.Owner as VideoWallRecordNavigationControl).ShowGroups = true;
                (this.Owner as VideoWallRecordNavigationControl).RefreshFileList();
            }
        }
    }

    class SearchFileCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Owner is cast with as and used without a type check, so this command needs a
            // VideoWallRecordNavigationControl as its owner.
            VideoWallRecordNavigationControl vrnc = this.Owner as VideoWallRecordNavigationControl;
            vrnc.Search();        
        }
    }
}
