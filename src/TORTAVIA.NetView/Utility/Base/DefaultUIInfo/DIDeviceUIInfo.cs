/*
 * Gives the UI the DI device type's name, bitmap and icon, looked up from ResourceService by fixed
 * keys on every property read. It also supplies a default editor: a single form shared through a
 * static field.
 */
using TORTAVIA.NetView.Utility.DefaultEditor;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class DIDeviceUIInfo : UIInfo
    {
        public override string TypeName
        {
            get
            {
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

        /// <summary>
        /// One form per type, not per instance: every DIDeviceUIInfo returns this same object from
        /// DefaultEditor.
        /// </summary>
        static private DIDeviceEditForm ddef = new DIDeviceEditForm();
        public override IEditor DefaultEditor
        {
            get
            {
                return ddef;
            }
        }
        public DIDeviceUIInfo()
        {
        }
    }
}
