/*
 * Passes the owning map layer to EditDeviceInfo on the MapContainer two controls above that layer,
 * so the container can edit the layer's device data.
 */
using ImageMapControl;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// Description of EditDeviceViewCommand.
	/// </summary>
	internal class EditDeviceViewCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			IMapLayer mint = this.Owner as IMapLayer;
			if (mint!=null) {
				MapContainer map = (mint as Control).Parent.Parent as MapContainer;
				map.EditDeviceInfo(mint);
			}
		}
	}
}
