/*
 * Supplies the display metadata for decoder device nodes. The localized type name is cached in a
 * static field, and a static constructor keeps it current by subscribing to
 * ResourceService.LanguageChanged. The bitmap and icon are looked up on each access, and one
 * shared edit form is the default editor.
 */
using System;
using System.Text;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Interface.TreeNode;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module;
namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class DecoderDeviceUIInfo : UIInfo
    {
        /// <summary>
        /// This initializer runs once, before the static constructor body. After that the
        /// LanguageChanged handler below is the only thing that refreshes the value.
        /// </summary>
        private static string s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DecoderDevice.Name");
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
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.DecoderDevice");
            }
        }
        public override Icon Icon
        {
            get
            {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.DecoderDevice");
            }
        }
        private static DecoderDeviceEditForm edef = new DecoderDeviceEditForm();
        public override IEditor DefaultEditor
        {
            get
            {
                return edef;
            }
        }
        static DecoderDeviceUIInfo()
        {
            // A static handler is attached to a static event, so it needs no instance and stays
            // attached for the life of the process.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
        }

        private static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            s_TypeName = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DecoderDevice.Name");
        }
    }
}
