/*
 * Describes the video transcode server device type to the UI. Its name, image and icon are read
 * from ResourceService on each access, and one static edit form serves as the editor.
 */
using System.Text;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo {
    public class TranscodeServerUIInfo : UIInfo {
        public TranscodeServerUIInfo() {
		}

		public override string TypeName {
			get {
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Platform.VideoTranscodeServer");
			}
		}

		public override Image Image {
			get {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.PlatformDevice");
			}
		}

		public override Icon Icon {
			get {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.PlatformDevice");
			}
		}

        /// <summary>
        /// Created once when the type is initialized; every instance returns this same form.
        /// </summary>
        private static TranscodeServerDeviceEditForm pdef = new TranscodeServerDeviceEditForm();
		public override IEditor DefaultEditor {
			get {
				return pdef;
			}
        }
    }
}
