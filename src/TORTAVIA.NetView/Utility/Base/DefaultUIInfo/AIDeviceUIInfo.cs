/*
 * Describes the AI device type to the UI. Each read of the name, bitmap or icon property asks
 * ResourceService afresh using fixed resource keys. The default editor is one form held in a
 * static field.
 */
using TORTAVIA.NetView.Utility.DefaultEditor;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    internal class AIDeviceUIInfo : UIInfo
    {
        public override string TypeName
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AIDevice.Name");
            }
        }
        public override Image Image
        {
            get
            {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.AIDevice") ;
            }
        }
        public override Icon Icon
        {
            get
            {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.AIDevice");
            }
        }

        /// <summary>
        /// Created once when the class is initialized and returned by every instance, so all
        /// callers editing this device type share the same form object.
        /// </summary>
        private static AIDeviceEditForm adef = new AIDeviceEditForm();
        public override IEditor DefaultEditor
        {
            get
            {
                return adef;
            }
        }
        public AIDeviceUIInfo()
        {
        }
    }
}
