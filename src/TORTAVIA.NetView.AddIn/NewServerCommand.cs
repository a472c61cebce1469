/*
 * Declares creation commands for server-type entities and enterprises on top of NewEntityCommand.
 * NewServerCommand overrides PreShowEditor with an empty body, so none of these commands presets a
 * parent link from the current selection the way the camera and alarm commands do. Each subclass
 * only supplies the entity type it hands to NewEntityCommand.
 */
using System;

using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
	/// <summary>
	/// Description of NewServerCommand.
	/// </summary>
	public abstract class NewServerCommand: NewEntityCommand 
	{
		/// <summary>
		/// Replaces the base PreShowEditor with no action, so whatever the selection is, nothing is
		/// copied onto the new entity before the editor opens.
		/// </summary>
		protected override void PreShowEditor( SubItem si)
		{
		}
	}
	/// <summary>
	/// InputServer creation; like every class below, it differs from its siblings only in the type
	/// it returns.
	/// </summary>
	public class NewInputServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(InputServer);
		}
	}
	public class NewDispatchServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(DispatchServer);
		}
	}
	public class NewStoreServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(StoreServer);
		}
	}
	public class NewTVSServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(TVSServer);
		}
	}
	public class NewVideoBakeServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(VideoBakeServer );
		}
	}
	public class NewBussinessServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(BussinessServer);
		}
	}
	public class NewDataBaseServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(DataBaseServer);
		}
	}
	public class NewWebServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(WebServer);
		}
	}
	public class NewVirtualCenterServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(VirtualCenterServer);
		}
	}
	public class NewPhysicalCenterServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(PhysicalCenterServer);
		}
	}
	public class NewBackupDispatchServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(BackupDispatchServer);
		}
	}
	public class NewBackupStoreServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(BackupStoreServer);
		}
	}
	public class NewBackupInputServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(BackupInputServer);
		}
	}
	public class NewBackupVAUServerCommand : NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof( BackupVAUServer );
		}
	}
    /// <summary>
    /// Adding another server type takes only a subclass that returns its type, as each of these
    /// does.
    /// </summary>
    public class NewVirtualF5InputServerCommand : NewServerCommand
    {
        protected override Type GetEntityType()
        {
            return typeof(VirtualF5InputServer);
        }
    }

	/// <summary>
	/// Enterprise is created through the same server command base, so it also skips selection-based
	/// presetting.
	/// </summary>
	public class NewEnterpriseCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(Enterprise);
		}
	}
	public class NewVAUServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(VAUServer);
		}
	}
	#region 转码服务器
	public class NewTranscodeServerCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(TranscodeServer );
		}
	}
	#endregion
	#region 图片存储服务器
	public class NewPictureStoreServerCommand: NewServerCommand
	{
		protected override Type GetEntityType()
		{
			return typeof(PictureStoreServer);
		}
	}
	#endregion

	#region 存储服务器组
	public class NewStoreGroupCommand: NewServerCommand 
	{
		protected override Type GetEntityType()
		{
			return typeof(StoreGroup);
		}
	}
	#endregion

	#region 录像迁移服务器
	/// <summary>
	/// The entity type returned, PUDELEGATESERVER, is what this command hands to NewEntityCommand,
	/// whatever the class is called.
	/// </summary>
	public class NewPUDelegateServerCommand : NewServerCommand
	{
		protected override Type GetEntityType()
		{
			return typeof(PUDELEGATESERVER);
		}
	}
	#endregion
}
