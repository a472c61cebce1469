/*
 * Calls ForwardOffice on the owning MapContainer, or on the grandparent of an owning control when
 * the owner is not the container; if neither lookup finds a container, nothing happens.
 */
using ImageMapControl;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
    /// <summary>
    /// Description of ForwardOfficeCommand.
    /// </summary>
    internal class ForwardOfficeCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            MapContainer map = this.Owner as MapContainer;
            if (map == null)
            {
                Control c = this.Owner as Control;
                if (c != null && c.Parent != null)
                {
                    map = c.Parent.Parent as MapContainer;
                }
            }
            if (map != null)
            {
                map.ForwardOffice();
            }
        }
    }
}
