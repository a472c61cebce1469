/*
 * Supplies the display metadata for AI device nodes. The type name is a literal, the bitmap and
 * icon come from ResourceService under one shared key, and a single static edit form is the
 * default editor.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Interface.TreeNode;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    class AIDeviceUIInfo : UIInfo
    {
        /// <summary>
        /// Static, so it is created once for the class and the same form object serves every
        /// AIDeviceUIInfo.
        /// </summary>
        private static AIDeviceEditForm adef = new AIDeviceEditForm();

        public override string TypeName
        {
            get
            {
                return "AI设备";
            }
        }
        public override Image Image
        {
            get
            {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.AIDevice");
            }
        }
        public override Icon Icon
        {
            get
            {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.AIDevice");
            }
        }
        public override IEditor DefaultEditor
        {
            get
            {
                return adef;
            }
        }
    }
}
