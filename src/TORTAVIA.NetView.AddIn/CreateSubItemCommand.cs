/*
 * Fills a toolbar drop-down with the child items registered under the CreateSubItem add-in tree
 * path once the command is bound to its button. Clicking the button itself does nothing.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class CreateSubItemCommand : AbstractMenuCommand
    {
        ToolBarDropDownButton dropDownButton;
        public override void Run()
        {

        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            dropDownButton = (ToolBarDropDownButton)this.Owner;
            // Children are built with this command as caller. Each owner change appends another
            // full set without clearing earlier items.
            ToolStripItem[] items = AddInTree.GetTreeNode("/Zxvnms/Workbench/DisplayBinding/SubItemViewContent/ToolBar/Standard/CreateSubItem").BuildChildItems(this).ToArray(typeof(ToolStripItem)) as ToolStripItem[];
            foreach (ToolStripItem tsi in items)
            {
                if (tsi is IStatusUpdate)
                {
                    ((IStatusUpdate)tsi).UpdateStatus();
                }
            }
            dropDownButton.DropDownItems.AddRange(items);
        }
    }
}
