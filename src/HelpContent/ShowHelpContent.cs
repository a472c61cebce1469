/*
 * A menu command opens one help view in the workbench, or brings an open one to the front. The
 * view wraps an HTML Help control and loads a compiled help file for the current UI language. It
 * reloads its title and file whenever the language changes, until it is disposed.
 */
using System;
using System.Windows.Forms;

using TORTAVIA.NetView.AddIn;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;


namespace HelpContent
{
	public class ShowHelpContent : AbstractMenuCommand
	{
		HelpViewContent hvc;
		
		public override void Run()
		{
			// An open help view is reused, so running the command again never creates a second
			// one.
			foreach (IViewContent aViewContent in WorkbenchSingleton.Workbench.ViewContentCollection)
			{
				if (aViewContent is HelpViewContent)
				{
					aViewContent.WorkbenchWindow.SelectWindow();
					return;
				}
			}
			
			hvc = new HelpViewContent();
			if (hvc.OpenHelpShortFile("zxvnms"))
				WorkbenchSingleton.Workbench.ShowView(hvc);
		}
	}


	[LogoutClosed]
	class HelpViewContent : AbstractViewContent
	{
		System.Windows.Forms.Control hhc;
		
		public HelpViewContent()
		{
			hhc = new HtmlHelpControl.HtmlHelpContent();
			
			InitText();
			ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
		}
		
		private void InitText()
		{
			TitleName = ResourceService.GetString("TORTAVIA.NetView.AddIns.HtmlHelpView.Help");
		}
		
		private void ResourceService_LanguageChanged(object sender, EventArgs e)
		{
			InitText();
			OpenHelpShortFile("zxvnms");
		}


		public override Control Control
		{
			get {
				return hhc;
			}
		}

		public void OpenHelpFile(string FileName)
		{
			(hhc as HtmlHelpControl.HtmlHelpContent).OpenHelpFile(FileName);
		}
		
		public bool OpenHelpShortFile(string filename)
		{
			// Example: filename "x" with language "en" gives DataDirectory\resources\x.en.chm.
			string fn = PropertyService.DataDirectory + "\\resources\\" + filename + "." + ResourceService.Language + ".chm";
			OpenHelpFile(fn);
			return true;
		}
		
		public override void Dispose()
		{
			// A new delegate for the same method compares equal, so this removes the constructor's
			// handler and stops reloads into a disposed view.
			ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
			base.Dispose();
		}
	}
}
