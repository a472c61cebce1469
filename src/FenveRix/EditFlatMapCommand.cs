/*
 * Shows the shared map view control for editing. With more than one monitor, it hosts the control
 * in a standalone form that is maximized on a screen other than the workbench's. With a single
 * monitor, it focuses or opens the flat map view in the workbench. The form's closing handler
 * detaches the control, so disposing the form leaves the shared control usable by the singleton
 * view.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using System;
using System.Windows.Forms;
using SixteenVideo;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
    class EditFlatMapCommand: CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			if (Screen.AllScreens.Length > 1)
			{
				Control control = this.Owner as Control;
				Form selfForm = control.FindForm();
				Form current = null;
				
				MapViewControl mapViewControl = FlatMapViewContent.Instance.Control as MapViewControl;
				// Looks for an open form that already hosts the control, so repeated runs reuse
				// one window instead of creating another.
				foreach (Form f in Application.OpenForms)
				{
					if (f.Controls.Contains(mapViewControl))
					{
						current = f;
						break;
					}
				}
				// A new form is built only when none hosts the control. Adding the control moves
				// it out of any previous parent, since a WinForms control has one parent.
				if (current == null || current.IsDisposed)
				{
					current = new Form();
					current.FormClosing += new FormClosingEventHandler(form_FormClosing);
					current.Controls.Add(mapViewControl);
					current.Icon = ResourceService.GetIcon("Icons.ZxvnmsIcon");
					mapViewControl.Dock = DockStyle.Fill;
					current.Text = ResourceService.GetString("TORTAVIA.NetView.FenveRix.BitMap");
				}
				Screen selfScreen = Screen.FromControl(selfForm);
				foreach (Screen two in Screen.AllScreens)
				{
					LoggingService.Debug(two.Bounds);
					// Use the first screen other than the one that shows the workbench form.
					if (!two.Equals(selfScreen))
					{			
						current.Show();
						// The location is set to the target screen's origin before maximizing, so
						// the window maximizes on that screen.
						current.Location = two.Bounds.Location;
						LoggingService.Debug(current.Location);
						current.WindowState = FormWindowState.Maximized;
						break;
					}
				}
				LoggingService.Debug(current.Location);
			}
			else
			{
				// Single screen: focus an open flat map view if there is one, otherwise show the
				// singleton.
				foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
				{
					if (content is FlatMapViewContent)
					{
						content.WorkbenchWindow.SelectWindow();
						return;
					}
				}
				WorkbenchSingleton.Workbench.ShowView(FlatMapViewContent.Instance);
			}
		}
		private void form_FormClosing(object sender, FormClosingEventArgs e)
		{
			Form form = sender as Form;
			MapViewControl mapViewControl = FlatMapViewContent.Instance.Control as MapViewControl;
			if (form.Controls.Contains(mapViewControl))
			{
				form.Controls.Remove(mapViewControl);
			}
		}
    }
}
