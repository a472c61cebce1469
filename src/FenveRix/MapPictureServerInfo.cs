/*
 * Provides, per logged-in user, the choice of loading map region data locally or getting it from
 * the FTP server. Defaults depend on whether the login is local. Values from the user's settings
 * file override the defaults. The single instance reloads whenever the current user ID changes.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace FenveRix
{
	/// <summary>
	/// 当前用户的地图图片服务器设置：地域信息是否本地加载、是否从FTP服务器获取。
	/// 读取 DeviceView.FTPServer 保存的文件 DataDirectory\MapPictureServerInfo\用户ID.xml，
	/// 文件中没有时按是否本地登录取默认值。
	/// </summary>
	public class MapPictureServerInfo
	{
		private static MapPictureServerInfo instance;

		private string userID;
		private bool isLocalLoad;
		private bool isGetFromFtp;

		private MapPictureServerInfo()
		{
		}

		/// <summary>
		/// 换了登录用户时重新加载
		/// </summary>
		public static MapPictureServerInfo Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MapPictureServerInfo();
				}
				// The user ID is compared on every access, so a different login triggers Load
				// before any value is returned.
				if (instance.userID != ModuleManager.Instance.Context.User.ID)
				{
					instance.Load();
				}
				return instance;
			}
		}

		/// <summary>
		/// 地域信息是否本地加载
		/// </summary>
		public bool IsLocalLoad
		{
			get { return isLocalLoad; }
		}

		/// <summary>
		/// 地域信息是否从FTP服务器获取
		/// </summary>
		public bool IsGetFromFtp
		{
			get { return isGetFromFtp; }
		}

		public void Load()
		{
			userID = ModuleManager.Instance.Context.User.ID;
			// The defaults are opposites: a local login loads locally, and any other login fetches
			// from FTP.
			isLocalLoad = ModuleManager.Instance.IsLocalLogin;
			isGetFromFtp = !ModuleManager.Instance.IsLocalLogin;
			string path = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "MapPictureServerInfo", userID + ".xml");
			Properties properties = null;
			try
			{
				// The read holds the same lock object that DeviceView.FTPServer exposes, so it is
				// serialized with other code that takes that lock.
				lock (DeviceView.FTPServer.FileLock) { properties = Properties.Load(path); }
			}
			catch (System.Xml.XmlException)
			{
				// 文件不完整：沿用默认值
			}
			// When nothing was loaded, the defaults set above remain, and any key missing from the
			// file keeps its default too.
			if (properties != null)
			{
				isLocalLoad = properties.Get<bool>("IsLocalLoad", isLocalLoad);
				isGetFromFtp = properties.Get<bool>("IsGetFromFtp", isGetFromFtp);
			}
		}
	}
}
