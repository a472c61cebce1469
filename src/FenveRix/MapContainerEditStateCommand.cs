/*
 * Puts the owning MapContainer into edit mode by setting Editable to true; other owners are
 * ignored.
 */
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// Description of MapContainerEditStateCommand.
	/// </summary>
	internal class MapContainerEditStateCommand:  CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				map.Editable = true;
			}
		}
	}
}
