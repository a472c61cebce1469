/*
 * On logout, clears the status bar message and closes every open view whose type carries
 * LogoutClosedAttribute with Closed set; Run must be called once to subscribe.
 */
using System;
using System.Collections.Generic;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using System.Reflection;

using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.AddIn
{
	public class ResigerLogoutAttributeCommand : AbstractCommand
	{
		public override void Run() 
		{
			ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
		}

		private void Instance_Logouted(object sender, EventArgs e)
		{
            StatusBarService.SetMessage("");

			List<IViewContent> willBeClosed = new List<IViewContent>();

			foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
			{
				if (content != null)
				{
					// Attribute.GetCustomAttribute also searches base classes, so an attribute
					// placed on a base view type counts.
					LogoutClosedAttribute attribute = (LogoutClosedAttribute)Attribute.GetCustomAttribute(content.GetType(), typeof(LogoutClosedAttribute));
					if (attribute != null)
					{
						if (attribute.Closed)
						{
							willBeClosed.Add(content);
						}
					}
				}
			}

			// Windows are closed in a second pass so ViewContentCollection is not changed while
			// the first loop is enumerating it.
			foreach (IViewContent content in willBeClosed)
			{
				content.WorkbenchWindow.CloseWindow(true);
			}
		}
	}
}
