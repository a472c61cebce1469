/*
 * Supplies the display metadata for DI device nodes. The type name, bitmap and icon all come from
 * ResourceService keys, and one static edit form is the default editor.
 */
using System.Text;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Interface.TreeNode;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;

using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class DIDeviceUIInfo : UIInfo
    {
        /// <summary>
        /// There is one instance for the whole class, shared by every DIDeviceUIInfo.
        /// </summary>
        private static DIDeviceEditForm ddef = new DIDeviceEditForm();

        public override string TypeName
        {
            get
            {
                // The name is looked up again on every read rather than cached, so it follows the
                // language ResourceService currently serves.
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DIDevice.Name");
            }
        }
        public override Image Image
        {
            get
            {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.DIDevice");
            }
        }

        public override Icon Icon
        {
            get
            {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.DIDevice");
            }
        }
        public override IEditor DefaultEditor
        {
            get
            {
                return ddef;
            }
        }
    }
}
