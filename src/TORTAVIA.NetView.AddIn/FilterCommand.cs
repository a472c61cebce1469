/*
 * Builds a checkable drop-down with one entry per Office sub-item type, and keeps
 * SubItemViewContent's shared Filter set and the stored preferences in step with the check marks.
 * Initial states are read from PropertyService when the owner is assigned; each click toggles the
 * type in Filter and writes the new state back.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    public class FilterCommand : AbstractMenuCommand
    {
        internal ToolBarDropDownButton dropDownButton;
        public override void Run()
        {

        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            dropDownButton = (ToolBarDropDownButton)this.Owner;

            foreach (Type type in TORTAVIA.NetView.Module.Entity.Office.SubItemTypes)
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem();
                TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo ui=TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo.GetUIInfo(type);
                tsi.Text = ui.TypeName;
                tsi.Tag = type;
                // The key is Prefix plus the full type name. A type that was never stored defaults
                // to checked, so it is added to Filter.
                tsi.Checked = PropertyService.Get(SubItemViewContent.Prefix + type.ToString(),true);
                if (tsi.Checked)
                {
                    SubItemViewContent.Instance.Filter.Add(type);
                }
                else 
                {
                    SubItemViewContent.Instance.Filter.Remove(type);
                }
                tsi.Click += new EventHandler(tsi_Click);
                dropDownButton.DropDownItems.Add(tsi);
            }

        }

        void tsi_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = sender as ToolStripMenuItem;
            Type t = tsi.Tag as Type;
            if (SubItemViewContent.Instance.Filter.Contains(t))
            {
                SubItemViewContent.Instance.Filter.Remove(t);
            }
            else
            {
                SubItemViewContent.Instance.Filter.Add(t);
            }
            // Taken from Filter membership after the toggle, so the check mark and the saved value
            // follow the set's actual state.
            tsi.Checked = SubItemViewContent.Instance.Filter.Contains(t);
            PropertyService.Set(SubItemViewContent.Prefix + t.ToString(), tsi.Checked);
        }
    }
}
