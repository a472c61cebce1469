/*
 * View content that hosts one TopoGraphicControl in the workbench and keeps its title localized.
 * The title is read from resources at construction and again on every language change. Dispose
 * detaches that handler before disposing the control, so a later language switch does not touch a
 * closed view.
 */
using System;
using System.Text;
using ICSharpCode.SharpDevelop.Gui;
using System.Windows.Forms;

namespace TORTAVIA.NetView.AddIn
{
    [LogoutClosed]
    class TopographicViewContent : AbstractViewContent
    {
        public override Control Control
        {
            get
            {
                return c;
            }
        }

        TopoGraphicControl c = new TopoGraphicControl();
        public TopographicViewContent()
        {
            TitleName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.TopoGraphic");
            ICSharpCode.Core.ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            ICSharpCode.Core.LoggingService.Debug("TopographicViewContent opened.");
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            TitleName = ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.TopoGraphic");
        }


        public void ShowDeviceRelation(TORTAVIA.NetView.Module.Entity.Device d)
        {
            c.ShowDeviceRelation(d);
        }

        public override void Dispose()
        {
            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            ICSharpCode.Core.ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            c.Dispose();
            base.Dispose();
            ICSharpCode.Core.LoggingService.Debug("TopographicViewContent.Dispose");
        }
    }
}
