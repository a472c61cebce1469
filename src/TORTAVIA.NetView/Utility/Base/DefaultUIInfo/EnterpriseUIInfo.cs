/*
 * Describes the enterprise node type to the UI from values cached in static fields when the type
 * is initialized. Instances only hand back those shared values and one shared edit form. A static
 * handler on ResourceService.LanguageChanged keeps the cached name in step with the current
 * language.
 */
using System;
using TORTAVIA.NetView.Utility.DefaultEditor;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class EnterpriseUIInfo : UIInfo
    {
        /// <summary>
        /// Static field initializers run before this body, so s_TypeName already holds its first
        /// lookup when the handler is attached.
        /// </summary>
        static EnterpriseUIInfo()
        {
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        static private string s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Name");
        static private Image s_Image = ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.Enterprise");
        static private Icon s_Icon = ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.Enterprise");

        /// <summary>
        /// Only the name is reloaded here; s_Image and s_Icon keep the resources loaded at type
        /// initialization.
        /// </summary>
        static private void ResourceService_LanguageChanged(object sender, System.EventArgs e)
        {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Enterprise.Name");
        }

        public override string TypeName
        {
            get
            {
                return s_TypeName;
            }
        }
        public override Image Image
        {
            get
            {
                return s_Image;
            }
        }
        public override Icon Icon
        {
            get
            {
                return s_Icon;
            }
        }

        static private EnterpriseEditForm eef = new EnterpriseEditForm();
        public override IEditor DefaultEditor
        {
            get
            {
                return eef;
            }
        }
        public EnterpriseUIInfo()
        {
        }
    }
}
