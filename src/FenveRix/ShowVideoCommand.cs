/*
 * Calls GotoVideo on the owning MapContainer, acting only when the owner is the container itself.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	/// <summary>
	/// Description of ShowVideoCommand.
	/// </summary>
	internal class ShowVideoCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				map.GotoVideo();
			}
		}
	}
}
