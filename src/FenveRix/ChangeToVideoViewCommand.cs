/*
 * Switches the map to the video view by calling GotoVideo on the owning MapContainer.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using System.Windows.Forms;

namespace FenveRix
{
    /// <summary>
    /// Description of ChangeToVideoViewCommand.
    /// </summary>
    internal class ChangeToVideoViewCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            MapContainer map = this.Owner as MapContainer;
            if (map == null)
            {
                // When the owner is not the container itself, it is treated as a control two
                // levels inside one, so only its grandparent is tried; if no container is found
                // the command does nothing.
                Control c = Owner as Control;
                if (c != null && c.Parent != null)
                {
                    map = c.Parent.Parent as MapContainer;
                }
            }
            if (map != null)
            {
                map.GotoVideo();
            }
        }
    }
}
