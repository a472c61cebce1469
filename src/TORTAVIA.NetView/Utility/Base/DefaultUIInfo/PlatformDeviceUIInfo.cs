/*
 * Supplies the display metadata for platform device nodes. The type name depends on the inherited
 * Type property, which is matched against a table of server entity types to pick a specific name,
 * with the generic platform device name as the fallback. The bitmap, icon and shared edit form are
 * the same for every server kind.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using ICSharpCode.Core;
using TORTAVIA.NetView.Utility.Base.DefaultUIInfo;
using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.Base.DefaultUIInfo
{
    public class PlatformDeviceUIInfo : UIInfo
    {
        private static PlatformDeviceEditForm pdef = new PlatformDeviceEditForm();

        public override string TypeName
        {
            get
            {
                // When Type is not set, the generic name is returned without building the table.
                if (Type == null)
                    return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformDevice.Name");

                // The table is rebuilt on every read, so the resource strings reflect the current
                // language. Lookup uses exact Type equality, so a subclass of a listed type does
                // not match and gets the generic name.
                IDictionary<Type, string> types = new Dictionary<Type, string>();
                types.Add(typeof(VirtualCenterServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.VirtualCenterServer.Name"));
                types.Add(typeof(PhysicalCenterServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PhysicalCenterServer.Name"));
                types.Add(typeof(DispatchServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DispatchServer.Name"));
                types.Add(typeof(StoreServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.StoreServer.Name"));
                types.Add(typeof(InputServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.InputServer.Name"));
                types.Add(typeof(BussinessServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.BussinessServer.Name"));
                types.Add(typeof(VideoBakeServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.VideoBakeServer.Name"));
                types.Add(typeof(TVSServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.TVSServer.Name"));
                // This entry and the last four below use fixed literals instead of resource keys,
                // so their names do not change with the language.
                types.Add(typeof(AAAServer), "AAA服务器");
                types.Add(typeof(DataBaseServer), ResourceService.GetString("TORTAVIA.NetView.Zxvnms.DBServer.Name"));
                types.Add(typeof(WebServer), "Web服务器");
                types.Add(typeof(BackupDispatchServer), "备份转发服务器");
                types.Add(typeof(BackupStoreServer), "备份存储服务器");
                types.Add(typeof(BackupVAUServer), "备份移动视频服务器");
                types.Add(typeof(BackupInputServer), "备份接入服务器");
                // For example, Type == typeof(StoreServer) returns the StoreServer resource name,
                // while any unlisted type falls through to the generic name below.
                if (types.ContainsKey(Type))
                {
                    return types[Type];
                }
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.PlatformDevice.Name");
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
                return pdef;
            }
        }
    }
}
