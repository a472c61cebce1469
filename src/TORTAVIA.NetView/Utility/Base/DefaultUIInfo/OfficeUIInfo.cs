/*
 * Describes an office node to the UI. Its localized name is cached in a static field and refreshed
 * on each LanguageChanged event, while the images and icon are fetched from ResourceService on
 * every read. One static edit form, built in the static constructor, is shared as the editor.
 */
using System;
using System.Text;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using System.Drawing;
using TORTAVIA.NetView.Utility.DefaultEditor;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo {
    public class OfficeUIInfo : UIInfo {
        private static string s_TypeName;
        static OfficeUIInfo() {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.Name");
            oef = new OfficeEditForm();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        static void ResourceService_LanguageChanged(object sender, EventArgs e) {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Office.Name");
        }

        public override string TypeName {
            get {
                return s_TypeName;
            }
        }

        public override Image Image {
            get {
                return ResourceService.GetBitmap("Icons.16x16.BrowserHome");
            }
        }

        /// <summary>
        /// Gives the selected state its own open-office bitmap instead of the home image.
        /// </summary>
        public override Image SelectedImage {
            get {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Office.Open");
            }
        }

        public override Icon Icon {
            get {
                return ResourceService.GetIcon("Icons.16x16.BrowserHome");
            }
        }

        private static OfficeEditForm oef;
        public override IEditor DefaultEditor {
            get {
                return oef;
            }
        }

    }
}
