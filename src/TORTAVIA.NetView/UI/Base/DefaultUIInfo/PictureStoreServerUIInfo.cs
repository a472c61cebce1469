/*
 * Supplies the picture store server device type's localized name, a 16x16 platform device bitmap
 * and icon, and a default editor. Each property read looks up its fixed key again through
 * ICSharpCode.Core's ResourceService.
 */
using System.Text;

using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo
{
    public class PictureStoreServerUIInfo : TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo
    {
        public PictureStoreServerUIInfo()
            : base()
        { }


        public override string TypeName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Platform.PictureStoreServer"); }
        }

        public override System.Drawing.Image Image
        {
            get { return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.PlatformDevice"); }
        }


        public override System.Drawing.Icon Icon
        {
            get { return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.PlatformDevice"); }
        }

        /// <summary>
        /// Static, so one edit form is built when the type is initialized, and DefaultEditor
        /// returns that same instance for every PictureStoreServerUIInfo.
        /// </summary>
        static TORTAVIA.NetView.Utility.DefaultEditor.PictureStoreServerDeviceEditForm pdef = new TORTAVIA.NetView.Utility.DefaultEditor.PictureStoreServerDeviceEditForm();
        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            get { return pdef; }
        }
    }
}
