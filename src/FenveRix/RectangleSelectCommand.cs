/*
 * Toggles rectangle selection on a MapContainer as a checkable toolbar command: the getter reads
 * IsUseRectangleSelect and the setter writes it, reaching the container through the Caller of the
 * owning ToolBarCheckBox.
 */
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace FenveRix
{
    /// <summary>
    /// Description of RectangleSelectCommand.
    /// </summary>
    internal class RectangleSelectCommand : AbstractCheckableMenuCommand
    {
        public override bool IsChecked
        {
            get
            {
                // The base checked state is returned only when the owner is not a ToolBarCheckBox
                // or its Caller is not a MapContainer.
                bool flag = base.IsChecked;

                ToolBarCheckBox cb = this.Owner as ToolBarCheckBox;
                if (cb != null)
                {
                    MapContainer mp = cb.Caller as MapContainer;
                    if (mp != null)
                    {
                        flag = mp.IsUseRectangleSelect;
                    }
                }
                return flag;
            }
            set
            {
                // The base setter is never called, so when no container is found the new value is
                // dropped.
                ToolBarCheckBox cb = this.Owner as ToolBarCheckBox;
                if (cb != null)
                {
                    MapContainer mc = cb.Caller as MapContainer;
                    if (mc != null)
                    {
                        mc.IsUseRectangleSelect = value;
                    }
                }
            }
        }
    }
}
