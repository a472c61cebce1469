/*
 * Calls GoRootOffice on the owning MapContainer, or on the grandparent of an owning control when
 * the owner is not the container.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;
using System.Windows.Forms;

namespace FenveRix
{
    /// <summary>
    /// Description of GoRootOfficeCommand.
    /// </summary>
    internal class GoRootOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            MapContainer map = this.Owner as MapContainer;

            if (map == null)
            {
                // Only Parent.Parent is checked, so a control nested deeper inside the container
                // is not matched and the command then does nothing.
                Control c = Owner as Control;
                if (c != null && c.Parent != null)
                {
                    map = c.Parent.Parent as MapContainer;
                }
            }

            if (map != null)
            {
                map.GoRootOffice();
            }
        }
    }
}
