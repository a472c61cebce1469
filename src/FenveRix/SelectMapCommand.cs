/*
 * Runs SelectMap on the owning MapContainer and does nothing for any other owner.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// Description of SelectMapCommand.
	/// </summary>
	internal class SelectMapCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				map.SelectMap();
			}
		}
	}
}
