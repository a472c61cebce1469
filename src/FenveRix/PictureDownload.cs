/*
 * Downloads a map picture archive from an FTP server to a local file and unpacks it, driven
 * entirely by the DownloadDetail set in FileDownload, which must be assigned before any other
 * call. Download() streams the remote file to LocalFilePath with the stored login and reports
 * success as a bool, logging any failure. ExtraFile() then checks every entry of that zip and
 * extracts it into LocalDirectory, so it must run after the download has written the file.
 */
using System;
using System.IO;
using System.Net;
using ICSharpCode.Core;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace FenveRix
{
	/// <summary>
	/// 下载图片使用的类
	/// </summary>
	class PictureDownload
	{
		FtpWebRequest request;
		DownloadDetail m_FileDownload;

		public DownloadDetail FileDownload
		{
			get
			{
				return m_FileDownload;
			}
			set
			{
				m_FileDownload = value;
			}
		}

		public PictureDownload()
		{
		}

		WebClient webRequest;
		public void Download(string tmp)
		{
			// A second download route: WebClient.DownloadFile blocks until the remote file has
			// been written to LocalFilePath with the same credentials.
			webRequest = new WebClient();
			webRequest.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webRequest_DownloadProgressChanged);
			webRequest.Credentials = new NetworkCredential(m_FileDownload.UseName, m_FileDownload.Password);
			Uri uri = new Uri(m_FileDownload.RemoteFileName);
			webRequest.DownloadFile(uri, m_FileDownload.LocalFilePath);
		}

		void webRequest_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public bool Download()
		{
			FileStream file = null;
			FtpWebResponse response = null;
			Stream stream = null;
			try {
				Uri uri = new Uri(m_FileDownload.RemoteFileName);
				// FileMode.Create replaces any file already at LocalFilePath.
				file = new FileStream(m_FileDownload.LocalFilePath, FileMode.Create); //创建下载到本地的文件
				request = WebRequest.Create(uri) as FtpWebRequest; //创建 FtpWebRequest 对象
				request.Method = WebRequestMethods.Ftp.DownloadFile; //设置 FTP 协议，这里为文件下载
				// Binary mode keeps the archive bytes unchanged, since ASCII transfers may rewrite
				// line endings.
				request.UseBinary = true;

				request.Proxy = null;

				request.Credentials = new NetworkCredential(m_FileDownload.UseName, m_FileDownload.Password); //通过用户名和密码登陆 FTP 服务器

				response = request.GetResponse() as FtpWebResponse;//创建FtpWebResponse对象
				stream = response.GetResponseStream();
				long responseLength = response.ContentLength;

				int bufferlength = 2048;
				byte[] buffer = new byte[bufferlength];
				int readbytes = 0;
				// Copies in chunks of up to 2048 bytes until Read returns 0 at the end of the
				// stream; a 5000-byte file could arrive as reads of 2048, 2048 and 904 bytes, then
				// 0.
				readbytes = stream.Read(buffer, 0, bufferlength);

				while (readbytes > 0) {
					file.Write(buffer, 0, readbytes);
					readbytes = stream.Read(buffer, 0, bufferlength);
				}
				//数据传送完成,关闭对象
				stream.Close();
				file.Close();
				response.Close();
				return true;
			} catch (Exception e) {
				// Any failure is logged, whichever of the three objects were opened are closed,
				// and false is returned instead of the exception being rethrown.
				LoggingService.Error(e);
				if (stream != null) stream.Close();
				if (file != null) file.Close();
				if (response != null) response.Close();
				return false;
			}
		}
		public bool ExtraFile()
		{
            FastZipEvents events = new FastZipEvents();
			FastZip fz = new FastZip(events);
			try {
				// All entry names are checked before anything is extracted, so a single bad name
				// throws a ZipException and aborts the whole archive before any file is written.
				ZipFile zf = new ZipFile(m_FileDownload.LocalFilePath);
				try {
					foreach (ZipEntry entry in zf) {
						if (!IsRelativeEntryName(entry.Name)) {
							throw new ZipException("Zip entry path leaves the target directory: " + entry.Name);
						}
					}
				} finally {
					// The ZipFile is closed before FastZip opens the same path again for
					// extraction.
					zf.Close();
				}
				fz.ExtractZip(m_FileDownload.LocalFilePath, m_FileDownload.LocalDirectory,"");
				LoggingService.Debug("ExtractZip Successfully");
				return true;
			} catch (Exception e) {
				LoggingService.Error("ExtractZip lost", e);
				return false;
			}
		}

		/// <summary>
		/// Backslashes are turned into slashes first; "maps/a.png" passes, while "/a.png",
		/// "C:a.png" and "x\..\a.png" fail because of the leading slash, the colon and the ".."
		/// segment. A null name counts as relative.
		/// </summary>
		private static bool IsRelativeEntryName(string name)
		{
			if (name == null) {
				return true;
			}
			string n = name.Replace('\\', '/');
			if (n.StartsWith("/") || n.IndexOf(':') >= 0) {
				return false;
			}
			foreach (string part in n.Split('/')) {
				if (part == "..") {
					return false;
				}
			}
			return true;
		}
	}
}
