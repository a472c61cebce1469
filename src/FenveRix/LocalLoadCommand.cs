/*
 * Calls LocalLoadMapPicture on the owner, but only when the owner is the MapContainer itself.
 */
using System;
using ImageMapControl;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace FenveRix
{
	/// <summary>
	/// Description of LocalLoadCommand.
	/// </summary>
	[Obsolete]
	internal class LocalLoadCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapContainer map = this.Owner as MapContainer;
			if (map!=null) {
				map.LocalLoadMapPicture();
			}
		}
	}
}
