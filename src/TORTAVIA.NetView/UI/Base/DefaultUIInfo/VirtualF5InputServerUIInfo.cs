/*
 * Supplies the display details for virtual F5 input server items: a localized type name, a 16x16
 * picture and icon from the resource service, and one shared edit form as their editor.
 */
using System.Drawing;
using System.Text;
using TORTAVIA.NetView.Utility.DefaultEditor;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo
{
    public class VirtualF5InputServerUIInfo:TORTAVIA.NetView.Utility.Base.DefaultUIInfo.UIInfo
    {
        /// <summary>
        /// Created once when the class is initialized and returned by DefaultEditor to every
        /// instance, so all of them share this one form and its state.
        /// </summary>
        private static VirtualF5InputServerEditForm pdef =
            new VirtualF5InputServerEditForm();

        public override string TypeName
        {            
            get
            {
                // Looked up on each read instead of cached, so the name reflects whatever the
                // resource service returns at that moment.
                return ICSharpCode.Core.ResourceService.GetString("TORTAVIA.NetView.Zxvnms.Platform.VirtualInputServer");
            }
        }

        public override Image Image
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.PlatformDevice");
            }
        }

        public override Icon Icon
        {
            get
            {
                return ICSharpCode.Core.ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.PlatformDevice");
            }
        }

        public override IEditor DefaultEditor
        {
            get
            {
                return pdef;
            }
        }
    }
}
