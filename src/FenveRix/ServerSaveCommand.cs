/*
 * Saves the owning MapContainer through LocalSave when its IsLocal flag is true, and through
 * ServerSave otherwise.
 */
using ImageMapControl;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace FenveRix
{
	/// <summary>
	/// Description of ServerSaveCommand.
	/// </summary>
	internal class ServerSaveCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				if (map.IsLocal) {
					map.LocalSave();
				}else
					map.ServerSave();
			}
		}
	}
}
