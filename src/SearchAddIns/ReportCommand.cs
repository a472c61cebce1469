/*
 * Opens the report view once login is Ready, focusing an existing report view rather than adding
 * another.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using SearchAddIns.StatisticsReport;

namespace SearchAddIns
{
	class ReportCommand : AbstractMenuCommand
	{
		#region Constructors

        public ReportCommand()
		{			
			// The shared flag stops the string resources being registered again by later
			// instances.
			if (!JudgeResourceRegistered.Instance.Registered)
			{
				ResourceService.RegisterStrings("SearchAddIns.StringResources", typeof(ReportCommand).Assembly);
				JudgeResourceRegistered.Instance.Registered = true;
			}
		}
		#endregion

		public override void Run()
		{
			try
			{

				// Before login is Ready the command does nothing.
				if (ModuleManager.Instance.Context.LoginState.Equals(LoginState.Ready))
				{
					foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
					{
						if (content is ReportViewContent)
						{
							content.WorkbenchWindow.SelectWindow();
							return;
						}
					}
					new ReportViewContent();
					WorkbenchSingleton.Workbench.ShowView(ReportViewContent.Instance);
				}
			}
			catch (Exception ex)
			{

				// Failures are only logged at debug level; the user sees nothing.
				LoggingService.Debug(ex.Message);
			}
		}
	}
}
