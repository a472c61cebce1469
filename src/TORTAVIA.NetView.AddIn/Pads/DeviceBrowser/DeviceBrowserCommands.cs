/*
 * Menu commands for the device explorer pad. One fills a toolbar drop-down with filter items from
 * the add-in tree; the others rebuild the pad's TreeView, grouped by one relation type or by the
 * older layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.Core;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;

namespace TORTAVIA.NetView.AddIn.Pads.DeviceBrowser
{
    public class SelectDeviceBrowserFilter : AbstractMenuCommand
    {
        private ToolBarDropDownButton dropDownButton;

        /// <summary>
        /// Does nothing; the behaviour lives in the drop-down items added when the owner is set.
        /// </summary>
        public override void Run()
        {
        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            // The owner must be a ToolBarDropDownButton, otherwise the cast throws.
            dropDownButton = (ToolBarDropDownButton)this.Owner;
            // Children are built with this command as caller. Items implementing IStatusUpdate get
            // their status refreshed before being added, so they first appear with current state.
            ToolStripItem[] items = (ToolStripItem[])AddInTree.GetTreeNode("/Zxvnms/Workbench/Pads/DeviceExplorerPad/ToolBar/Extand/SelectFilter").BuildChildItems(this).ToArray(typeof(ToolStripItem));
            foreach (ToolStripItem item in items)
            {
                if (item is IStatusUpdate)
                {
                    ((IStatusUpdate)item).UpdateStatus();
                }
            }
            dropDownButton.DropDownItems.AddRange(items);
        }
    }

    public class DispatchMenuCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // The relation commands differ only in the type argument, which selects the relation
            // the device tree is built from.
            TreeViewHelper.FillDeviceTree<DispachRelation>(DeviceExplorerPad.Instance.TreeView);
        }
    }

    public class InputMenuCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TreeViewHelper.FillDeviceTree<InputRelation>(DeviceExplorerPad.Instance.TreeView);
        }
    }

    public class StoreMenuCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TreeViewHelper.FillDeviceTree<StoreRelation>(DeviceExplorerPad.Instance.TreeView);
        }
    }

    public class MasterMenuCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TreeViewHelper.FillDeviceTree<MasterRelation>(DeviceExplorerPad.Instance.TreeView);
        }
    }

    public class OldStyleMenuCommand : AbstractCommand
    {
        public override void Run()
        {
            TreeViewHelper.FillOldStyleDeviceTree(DeviceExplorerPad.Instance.TreeView);
        }
    }
}
