/*
 * Supplies the enterprise administrator role's name, image, icon and editor to the UI from static
 * fields that the static constructor fills once. Only the name is reloaded when ResourceService
 * raises LanguageChanged, so the image and icon keep their first values. All instances share these
 * cached values and the single edit form.
 */
using System;
using System.Text;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo {
    public class EnterpriseAdminUIInfo : UIInfo {
        private static string s_TypeName;
        private static Image s_Image;
        private static Icon s_Icon;
        static EnterpriseAdminUIInfo() {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.EnterpriseAdmin");
            s_Image = ResourceService.GetBitmap("TORTAVIA.NetView.CustomManager");
            s_Icon = ResourceService.GetIcon("TORTAVIA.NetView.CustomManager");
            eaef = new EnterpriseAdminEditForm();
            // The handler is static, so the name follows a language switch even when no instance
            // exists.
            ResourceService.LanguageChanged +=new EventHandler(ResourceService_LanguageChanged);
        }

        static void ResourceService_LanguageChanged(object sender, EventArgs e){
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Roles.EnterpriseAdmin");;
        }

        public override string TypeName {
            get {
                return s_TypeName;
            }
        }

        public override Image Image {
            get {
                return s_Image;
            }
        }

        public override Icon Icon {
            get {
                return s_Icon;
            }
        }

        private static EnterpriseAdminEditForm eaef;
        public override IEditor DefaultEditor {
            get {
                return eaef;
            }
        }
    }
}
