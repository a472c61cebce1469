/*
 * Holds the settings and the outcome of one picture download: the remote file, the local file it
 * is written to, the folder it is unpacked into, the FTP login, and any exception raised. Each
 * property only reads or writes its backing field, with no checks, so every value stays null or
 * zero until a caller sets it. PictureDownload reads these values when it downloads and extracts.
 */
using System;

namespace FenveRix
{
    /// <summary>
    /// 图片下载详细信息
    /// </summary>
    public class DownloadDetail
    {
        string m_FileName;
        /// <summary>
        /// Backs LocalFilePath; the download writes to this file and the extraction reads the
        /// archive back from the same path.
        /// </summary>
        string m_DownloadPath;
        string m_directory;
        /// <summary>
        /// Typed as Exception, so ErrorMessage carries the failure object itself rather than a text
        /// message.
        /// </summary>
        Exception m_ErrorMessage;
        string m_UseName;
        string m_Password;
        int m_Percent;
        /// <summary>
        /// 文件远程路径
        /// </summary>
        public string RemoteFileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }
        /// <summary>
        /// 文件本地下载路径
        /// </summary>
        public string LocalFilePath
        {
            get
            {
                return m_DownloadPath;
            }
            set
            {
                m_DownloadPath = value;
            }
        }
        /// <summary>
        /// 解压后本地工作目录
        /// </summary>
        public string LocalDirectory
        {
            get
            {
                return m_directory;
            }
            set
            {
                m_directory = value;
            }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public Exception ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
            set
            {
                m_ErrorMessage = value;
            }
        }
        /// <summary>
        /// FTP服务器用户名
        /// </summary>
        public string UseName
        {
            get { return m_UseName; }
            set { m_UseName = value; }
        }
        /// <summary>
        /// FTP服务器用户密码
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        /// <summary>
        /// 下载文件百分比（未实现）
        /// </summary>
        public int Percent
        {
            get { return m_Percent; }
            set { m_Percent = value; }
        }
    }
}
