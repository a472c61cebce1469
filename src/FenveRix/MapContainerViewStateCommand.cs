/*
 * Sets the owning MapContainer's Editable to false, the reverse of the edit-state command; other
 * owners are left alone.
 */
using TORTAVIA.NetView.AddIn;
using ImageMapControl;

namespace FenveRix
{
	/// <summary>
	/// Description of MapContainerViewStateCommand.
	/// </summary>
	internal class MapContainerViewStateCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				map.Editable = false;
			}
		}
	}
}
