/*
 * Provides a single manager for map picture storage. It exposes the local picture directory under
 * the application folder and lets the user edit and save the current user's FTP server settings.
 */
using System.IO;
using System.Windows.Forms;
using DeviceView;
using TORTAVIA.NetView.Module;

namespace FenveRix
{
	/// <summary>
	/// 地图图片文件管理：本地图片目录和图片服务器（FTP）设置
	/// </summary>
	public class PictureFileManager
	{
		private static PictureFileManager instance;

		private PictureFileManager()
		{
		}

		public static PictureFileManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PictureFileManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// 本地地图图片目录（程序目录下，以目录分隔符结尾）；不存在时创建。
		/// 局站保存的是相对程序目录的路径。
		/// </summary>
		public string LocalPictureDirectory
		{
			get
			{
				// The directory is checked on every access and recreated if it has been deleted.
				string directory = Path.Combine(Application.StartupPath, "MapPictures");
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
				// The trailing separator lets a stored relative path be appended directly, for
				// example directory + "a.jpg".
				return directory + Path.DirectorySeparatorChar;
			}
		}

		/// <summary>
		/// 设置当前用户的图片服务器：对话框中显示现有设置，确定后保存到本地和服务器
		/// </summary>
		public void SetServerInfo()
		{
			FTPServer ftp = new FTPServer(ModuleManager.Instance.Context.User.ID);
			// The local settings are read first so that the dialog opens with the current values.
			ftp.ReadLocal();
			using (FrmFTPServerSetting frm = new FrmFTPServerSetting())
			{
				frm.IP = ftp.IP;
				frm.Port = ftp.Port;
				frm.User = ftp.User;
				frm.Pwd = ftp.Pwd;
				// Settings are saved, locally and then to the server, only when the dialog returns
				// OK. Cancel leaves both unchanged.
				if (frm.ShowDialog() == DialogResult.OK)
				{
					ftp.IP = frm.IP;
					ftp.Port = frm.Port;
					ftp.User = frm.User;
					ftp.Pwd = frm.Pwd;
					ftp.SaveLocal();
					ftp.SaveServer(true);
				}
			}
		}
	}
}
