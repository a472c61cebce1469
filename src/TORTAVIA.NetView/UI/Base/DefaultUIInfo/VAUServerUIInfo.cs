/*
 * Describes the VAU server device type to the UI: a localized name, the platform device bitmap and
 * icon, and one shared edit form. PUDELEGATESERVERUIInfo inherits all of that and replaces only
 * the name resource, so it opens the same VAU server editor.
 */
using System.Text;

using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo
{
    public class VAUServerUIInfo : TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo
    {
        public VAUServerUIInfo()
            : base()
        { }

        public override string TypeName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Platform.VAUServer"); }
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
        /// Created once at type initialization and shared by every VAUServerUIInfo and
        /// PUDELEGATESERVERUIInfo instance, since the subclass does not override DefaultEditor.
        /// </summary>
        static TORTAVIA.NetView.Utility.DefaultEditor.VAUServerDeviceEditForm pdef = new TORTAVIA.NetView.Utility.DefaultEditor.VAUServerDeviceEditForm();

        public override TORTAVIA.NetView.Utility.DefaultEditor.IEditor DefaultEditor
        {
            get { return pdef; }
        }
    }

    public class PUDELEGATESERVERUIInfo : VAUServerUIInfo
    {
        /// <summary>
        /// Only the name key differs; image, icon and editor come unchanged from VAUServerUIInfo.
        /// </summary>
        public override string TypeName
        {
            get { return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Platform.PUDelegateServer"); }
        }
    }
}
