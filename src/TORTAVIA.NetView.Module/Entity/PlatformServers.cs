/*
 * Defines one class per kind of platform server, and each one only fixes its DeviceType in the
 * constructor. A base constructor runs first, so the value set by the derived constructor is the
 * one kept. For example, PhysicalCenterServer starts as CENTER_SERVER from CenterServer and ends
 * as PHYSICALCENTER_SERVER.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
	#region CenterServer
	/// <summary>
	/// 中心服务器（控制服务器）
	/// </summary>
	public class CenterServer : PlatformDevice
	{
		public CenterServer()
		{
			DeviceType = DeviceType.CENTER_SERVER;
		}
	}
	#endregion

	#region VirtualCenterServer
	/// <summary>
	/// 虚拟中心服务器，平台设备树的根，其余平台设备以MasterRelation挂在其下
	/// </summary>
	public class VirtualCenterServer : CenterServer
	{
		/// <summary>
		/// Keeps CENTER_SERVER, the same value CenterServer sets, so DeviceType alone does not tell
		/// it apart from a plain CenterServer; a type check is needed.
		/// </summary>
		public VirtualCenterServer()
		{
			DeviceType = DeviceType.CENTER_SERVER;
		}
	}
	#endregion

	#region PhysicalCenterServer
	/// <summary>
	/// 物理中心服务器，以VirtualRelation挂在虚拟中心服务器下
	/// </summary>
	public class PhysicalCenterServer : CenterServer
	{
		/// <summary>
		/// Both center server subclasses also pass an "is CenterServer" check, so code that tests
		/// for CenterServer matches them too.
		/// </summary>
		public PhysicalCenterServer()
		{
			DeviceType = DeviceType.PHYSICALCENTER_SERVER;
		}
	}
	#endregion

	#region DispatchServer
	/// <summary>
	/// 调度（转发）服务器
	/// </summary>
	public class DispatchServer : CanBeAssignedPlatformDevice
	{
		/// <summary>
		/// Dispatch and store servers derive from CanBeAssignedPlatformDevice, while the others
		/// below derive from SubPlatformDevice.
		/// </summary>
		public DispatchServer()
		{
			DeviceType = DeviceType.DISPATCH_SERVER;
		}
	}
	#endregion

	#region StoreServer
	/// <summary>
	/// 存储服务器
	/// </summary>
	public class StoreServer : CanBeAssignedPlatformDevice
	{
		public StoreServer()
		{
			DeviceType = DeviceType.STORE_SERVER;
		}
	}
	#endregion

	#region BussinessServer
	/// <summary>
	/// 业务（监听）服务器
	/// </summary>
	public class BussinessServer : SubPlatformDevice
	{
		public BussinessServer()
		{
			DeviceType = DeviceType.MONITOR_SERVER;
		}
	}
	#endregion

	#region DataBaseServer
	/// <summary>
	/// 数据库服务器
	/// </summary>
	public class DataBaseServer : SubPlatformDevice
	{
		public DataBaseServer()
		{
			DeviceType = DeviceType.DATABASE_SERVER;
		}
	}
	#endregion

	#region WebServer
	/// <summary>
	/// WEB服务器
	/// </summary>
	public class WebServer : SubPlatformDevice
	{
		public WebServer()
		{
			DeviceType = DeviceType.WEB_SERVER;
		}
	}
	#endregion

	#region AAAServer
	/// <summary>
	/// AAA验证服务器
	/// </summary>
	public class AAAServer : SubPlatformDevice
	{
		public AAAServer()
		{
			DeviceType = DeviceType.AAA_SERVER;
		}
	}
	#endregion

	#region TranscodeServer
	/// <summary>
	/// 录像转存服务器
	/// </summary>
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.TranscodeServerUIInfo")]
	public class TranscodeServer : SubPlatformDevice
	{
		/// <summary>
		/// Transcode and picture store servers are the only servers here with their own
		/// DefaultUIInfo attribute.
		/// </summary>
		public TranscodeServer()
		{
			DeviceType = DeviceType.TRANSCODE_SERVER;
		}
	}
	#endregion

	#region PictureStoreServer
	/// <summary>
	/// 图片存储服务器
	/// </summary>
	[DefaultUIInfo(@"TORTAVIA.NetView.Utility", @"TORTAVIA.NetView.UI.Base.DefaultUIInfo.PictureStoreServerUIInfo")]
	public class PictureStoreServer : SubPlatformDevice
	{
		public PictureStoreServer()
		{
			DeviceType = DeviceType.PICTURESTORE_SERVER;
		}
	}
	#endregion
}
