/*
 * Opens a PlayVideoForm for the camera behind the owning map layer, shows it owned by the layer's
 * control, and starts playback; the form is disposed when that control is disposed.
 */
using System;
using ImageMapControl;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace FenveRix
{
	/// <summary>
	/// Description of PlayVideoCommand.
	/// </summary>
	internal class PlayVideoCommand : CatchedExceptionCommand
	{
		private PlayVideoForm f;
		protected override void InternalRun()
		{
			if (Owner is IMapLayer && (Owner as IMapLayer).LayerInfo is CameraDevice) {
				this.PlayCamera((Owner as IMapLayer).LayerInfo as CameraDevice, Owner as System.Windows.Forms.Control);
			}
		}

		public void PlayCamera(CameraDevice cd, System.Windows.Forms.Control owner)
		{
			f = new PlayVideoForm(cd);
			// Ties the form's lifetime to the owner control: when the control is disposed,
			// ic_Disposed disposes whatever form f refers to at that moment, which is the most
			// recent one this command created.
			owner.Disposed += new EventHandler(ic_Disposed);
			f.Show(owner);
			f.Play();

		}
		void ic_Disposed(object sender, EventArgs e)
		{
			if (f != null) {
				f.Dispose();
			}
		}

	}
}
