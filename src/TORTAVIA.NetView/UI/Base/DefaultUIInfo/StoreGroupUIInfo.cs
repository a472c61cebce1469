/*
 * Supplies the display metadata for a store group tree node. The type name is a fixed literal, the
 * bitmap and icon are looked up through ResourceService under the platform device key, and one
 * shared edit form is the default editor.
 */
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module;

namespace TORTAVIA.NetView.UI.Base.DefaultUIInfo
{
    public class StoreGroupUIInfo : UIInfo
    {
        /// <summary>
        /// Static, so it is created once when the class is first used, and every StoreGroupUIInfo
        /// returns this same form object.
        /// </summary>
        private static StoreGroupDeviceEditForm m_storeGroupEditForm = new StoreGroupDeviceEditForm();
        private string STORE_GROUP_TYPE_NAME = "存储服务器组";
        public StoreGroupUIInfo()
            : base()
        {
        }
        public override string TypeName
        {
            get
            {
                return STORE_GROUP_TYPE_NAME;
            }
        }
        public override Image Image
        {
            get
            {
                return ResourceService.GetBitmap("Icons.16x16.TORTAVIA.Device.PlatformDevice");
            }
        }
        public override Icon Icon
        {
            get
            {
                return ResourceService.GetIcon("Icons.16x16.TORTAVIA.Device.PlatformDevice");
            }
        }
        public override IEditor DefaultEditor
        {
            get
            {
                return m_storeGroupEditForm;
            }
        }
    }
}
