/*
 * Calls Refresh on the owner only when the owner is the MapContainer itself; a control inside the
 * container is not followed up to it.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
    /// <summary>
    /// Description of RefreshCommand.
    /// </summary>
    internal class RefreshCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            MapContainer map = this.Owner as MapContainer;
            if (map != null)
            {
                map.Refresh();
            }
        }
    }
}
