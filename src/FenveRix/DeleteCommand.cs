/*
 * Commands that delete from the flat map view's map container: one deletes the current selection
 * or the invoking layer, the other clears the container.
 */
using ICSharpCode.SharpDevelop.Gui;
using ImageMapControl;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
	class DeleteCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapViewControl mapViewControl = FlatMapViewContent.Instance.Control as MapViewControl;
			// Only when DeleteSelected returns false does the command fall back to deleting the
			// layer it was invoked on.
			if (null != mapViewControl && !mapViewControl.MapContainer.DeleteSelected())
			{
				IMapLayer layer = Owner as IMapLayer;
				if (null != layer)
				{
					mapViewControl.MapContainer.Delete(layer);
				}
			}
		}
	}
	
	class ClearCommand : CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			MapViewControl mapViewControl = FlatMapViewContent.Instance.Control as MapViewControl;
			mapViewControl.MapContainer.Clear();
		}
	}
}
