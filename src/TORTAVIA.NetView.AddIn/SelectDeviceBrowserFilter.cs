/*
 * Populates the device explorer's filter drop-down from the SelectFilter add-in tree path when the
 * command is bound to its button, and refreshes those items' status whenever the UI language
 * changes. The button reference is stored when the owner is assigned and is read later by the
 * language handler.
 */
using System;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class SelectDeviceBrowserFilter : AbstractMenuCommand
    {
        public SelectDeviceBrowserFilter()
        {
            // The handler reads DropDownButton, so it relies on OnOwnerChanged having run before
            // any language change.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // Calling UpdateStatus again lets each item re-evaluate its status after the language
            // switch.
            foreach (ToolStripItem tsi in DropDownButton.DropDownItems)
            {
                if (tsi is ICSharpCode.Core.IStatusUpdate)
                {
                    ((IStatusUpdate)tsi).UpdateStatus();
                }
            }
        }

        ToolBarDropDownButton m_DropDownButton;
        public ToolBarDropDownButton DropDownButton
        {
            get
            {
                return m_DropDownButton;
            }
        }

        public override void Run()
        {
        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            m_DropDownButton = (ToolBarDropDownButton)this.Owner;
            // Children are built with the button's caller (the tree view) as caller, so the
            // relation commands can walk up from it to the DevicesExplorer.
            ToolStripItem[] items = AddInTree.GetTreeNode("/Zxvnms/Workbench/TopoGraphic/DeviceExplorer/ToolBars/Standard/SelectFilter").BuildChildItems(m_DropDownButton.Caller).ToArray(typeof(ToolStripItem)) as ToolStripItem[];
            foreach (ToolStripItem tsi in items)
            {
                if (tsi is ICSharpCode.Core.IStatusUpdate)
                {
                    ((IStatusUpdate)tsi).UpdateStatus();
                }
            }
            // Each owner change appends another set of items; existing items are not cleared
            // first.
            m_DropDownButton.DropDownItems.AddRange(items);

        }

    }

}
