/*
 * Puts an EntitiesManagerControl into a workbench view and passes calls for express search results
 * and sub-item navigation straight to it. The view title comes from a resource string and is read
 * again whenever the UI language changes. The view also manages the shared SearchConditionForm
 * singleton: logout hides it and disposing the view closes it. Dispose unhooks the language
 * handler, while the logout handler removes itself the first time it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Gui;

using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.UI;

namespace TORTAVIA.NetView.AddIn
{
    [LogoutClosed]
    public class EntitiesManagerViewContent : AbstractViewContent, IDisposable
    {
        /// <summary>
        /// The one hosted control, created with the view and returned by Control; Dispose releases
        /// it.
        /// </summary>
        private EntitiesManagerControl emc = new EntitiesManagerControl();

        public EntitiesManagerViewContent()
        {
            TitleName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SubItemView");
            ICSharpCode.Core.ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
        }

        void Instance_Logouted(object sender, EventArgs e)
        {
            // Unsubscribes on the first logout so the handler runs only once. Removing a new
            // delegate works because delegates compare equal when their target and method match.
            ModuleManager.Instance.Logouted -= new EventHandler<EventArgs>(Instance_Logouted);
            // Only hides the shared search form here, so it can be shown again later; Dispose
            // closes it.
            SearchConditionForm.Instance.Hide();
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            TitleName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.SubItemView");
            ICSharpCode.Core.LoggingService.Debug("EntitiesManagerViewContent.ResourceService_LanguageChanged");
        }

        public override Control Control
        {
            get { return emc; }
        }

        public void ShowExpressSearchResult(List<SubItem> ls)
        {
            emc.ShowExpressSearchResult(ls);
        }

        public void GotoSubItem(SubItem si)
        {
            emc.GoToSubItem(si);
        }

        void IDisposable.Dispose()
        {
            ICSharpCode.Core.LoggingService.Debug("EntitiesManagerViewContent.Dispose");            
            // Closes the shared search form first, so it does not outlive the view that used it.
            SearchConditionForm.Instance.Close();
            if (Control != null)
            {
                Control.Dispose();
            }             
            // Without this the static resource service would keep a reference to this disposed
            // view and go on renaming it.
            ICSharpCode.Core.ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            base.Dispose();
        }
    }
}
