/*
 * Keeps one user's FTP server settings (address, port and login) and moves them between a per-user
 * XML file, a settings dialog and the data service. The data service is queried or updated with
 * protocol XML built by ProtocolBuilder. The private fields are the shared state: ReadLocal, the
 * dialog's OK handler and ReadFtpInfoServer fill them, while SaveLocal, SaveFtpInfoServer and the
 * FTP helpers read them, so settings must be loaded before CanFtpUse, DownLoadFile or UploadFile
 * is called. Server reads and writes can run on a BackgroundWorker, and then their events fire on
 * that worker's thread. The FTP helpers download and upload files of the DeviceView Devices folder
 * under the startup path, creating the remote folders when they are missing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Proxy;

namespace DeviceView
{
    public class FTPServer : IMementoCapable
    {
        /// <summary>
        /// Full path of the settings file, fixed in the constructor; SaveLocal creates its folder,
        /// but ReadLocal only reads the file when it already exists.
        /// </summary>
        string path = string.Empty;
        private string user = string.Empty;
        /// <summary>
        /// 用户名
        /// </summary>
        public string User
        {
            get { return user; }
            set { user = value; }
        }
        private string pwd = string.Empty;
        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd
        {
            get { return pwd; }
            set { pwd = value; }
        }
        private string ip = string.Empty;
        /// <summary>
        /// IP地址
        /// </summary> 
        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }
        private string port = string.Empty;
        /// <summary>
        /// 端口号
        /// </summary>
        public string Port
        {
            get { return port; }
            set { port = value; }
        }
        /// <summary>
        /// 地域信息是否本地加载
        /// </summary>
        private bool isLocalLoad = false;
        /// <summary>
        /// 地域信息是否是从服务器获取
        /// </summary>
        private bool isGetFromFtp = false;

        /// <summary>
        /// Set by the dialog's OK handler and by InitFtpLocal; the handler sets it true only when
        /// its sender really is the settings form.
        /// </summary>
        public bool IsInited = false;
        /// <summary>
        /// 本地设置文件的读写锁：打开地图时后台线程从服务器读取设置后会重写这个文件，
        /// 界面线程同时在读（FenveRix.MapPictureServerInfo 也用这个锁）
        /// </summary>
        internal static readonly object FileLock = new object();
        /// <summary>
        /// The file name is the user ID plus .xml inside the MapPictureServerInfo folder, so each
        /// user keeps separate settings. At construction the two origin flags are always opposite,
        /// both taken from whether the login is local; SetMemento may later load them
        /// independently.
        /// </summary>
        public FTPServer(string UserID)
        {
            path = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "MapPictureServerInfo", UserID + ".xml");
            isLocalLoad = ModuleManager.Instance.IsLocalLogin;
            isGetFromFtp = !ModuleManager.Instance.IsLocalLogin;
        }
        /// <summary>
        /// 是否从本地读取ftp信息
        /// </summary>
        /// 
        /// <returns></returns>
        public bool ReadLocal()
        {
            // A missing file returns false without touching the fields.
            if (File.Exists(path))
            {
                Properties properties;
                // The load runs under FileLock so it never overlaps a SaveLocal from a background
                // read; SetMemento then works on the loaded copy outside the lock.
                lock (FileLock) { properties = Properties.Load(path); }
                if (properties != null)
                {
                    // The fields are overwritten before the check below, so even a false result
                    // leaves the loaded values in place.
                    this.SetMemento(properties);
                    // SetMemento defaults the port to 21 when the key is absent, so the port is
                    // empty here only if it was stored empty.
                    if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(port))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 保存ftp信息串到本地
        /// </summary>
        public void SaveLocal()
        {
            // The snapshot is taken before the lock, so it holds the field values as they are at
            // this moment.
            Properties properties = CreateMemento();
            string directoryName = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "MapPictureServerInfo");

            // The folder is created first because Save writes path inside it, and on the first
            // save for a user the folder may not exist.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            lock (FileLock) { properties.Save(path); }
        }


        /// <summary>
        /// Returns true only when the dialog closes with OK; the settings themselves are copied and
        /// stored by frmFtp_OKCilck, which runs while the dialog is still open.
        /// </summary>
        public bool ShowGet()
        {
            FrmFTPServerSetting frmFtp = new FrmFTPServerSetting();

            frmFtp.OKCilck += new EventHandler(frmFtp_OKCilck);
            frmFtp.ShowDialog();
            if (frmFtp.DialogResult == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the dialog's four values into the fields, then writes the local file
        /// synchronously and starts the server save on a background worker, so the local file is
        /// updated before the server call begins.
        /// </summary>
        void frmFtp_OKCilck(object sender, EventArgs e)
        {
            FrmFTPServerSetting frmFtp = sender as FrmFTPServerSetting;
            if (frmFtp != null)
            {
                this.IP = frmFtp.IP;
                this.Port = frmFtp.Port;
                this.Pwd = frmFtp.Pwd;
                this.User = frmFtp.User;
                frmFtp.Dispose();
                this.SaveLocal();
                this.SaveServer(true);
                IsInited = true;
            }
            else
            {
                IsInited = false;
            }
        }


        /// <summary>
        /// 读取FTP服务器信息
        /// </summary>
        /// 
        /// <returns></returns>
        public bool ReadServer(bool useThread)
        {
            // With useThread the method returns true at once; the real outcome shows only through
            // the ReadedFtpInfoServer event or the log, because bw_RunWorkerCompleted only
            // disposes the worker.
            if (useThread)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(bw_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                worker.RunWorkerAsync();
                return true;
            }
            else
            {
               return this.ReadFtpInfoServer();
            }
           
        }

        /// <summary>
        /// Same pattern as ReadServer: a threaded call reports true immediately, success shows only
        /// as SavedFtpInfoServer, and failure only in the log.
        /// </summary>
        public bool SaveServer(bool useThread)
        {
            if (useThread)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(backWork_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                worker.RunWorkerAsync();
                return true;
            }
            else
            {
                return this.SaveFtpInfoServer();
            }
        }

        /// <summary>
        /// 测试FTp是否能正常访问
        /// </summary>
        /// <returns></returns>
        public bool CanFtpUse()
        {
            bool succ = false;
            // Connects to the server root. The check passes once one line of the LIST reply is
            // read, and any exception, such as a refused connection, bad credentials or a
            // malformed URI, yields false.
            String url = "ftp://" + ip + ":" + port;
            try
            {
                System.Net.FtpWebRequest req = (FtpWebRequest)System.Net.WebRequest.Create(new Uri(url));
                req.Credentials = new NetworkCredential(user, pwd);
                req.Method = "LIST";
                WebResponse response = req.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());
                reader.ReadLine();
                reader.Close();
                response.Close();
                succ = true;
            }
            catch{}
            return succ;
        }


        public event EventHandler ReadedFtpInfoServer;//获取ftp信息事件

        public event EventHandler SavedFtpInfoServer;//保存ftp信息到服务器事件
        
        #region 私有


        /// <summary>
        /// Runs on a worker thread; exceptions from the data service are logged here because
        /// nothing else looks at the worker's result.
        /// </summary>
        void backWork_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.SaveFtpInfoServer();
            }
            catch (Exception ex)
            {
                LoggingService.Warn("保存ftp配置信息到服务器失败", ex);
            }
        }

       

        /// <summary>
        /// Sends the current user ID and the four settings to the data service. Success needs a
        /// result table IE_FTP_ServerInfo_SET_RES whose first cell parses to a positive integer:
        /// "1" raises SavedFtpInfoServer and returns true, while "0", "-2", text or a missing table
        /// fall through to the warning and false.
        /// </summary>
        private bool SaveFtpInfoServer()
        {
            ProtocolBuilder builder = new ProtocolBuilder("110069");
            ProtocolNode node = builder.CreateNode("IE_FTP_ServerInfo_SET");
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            node.AddAttribute("ip", ip);
            node.AddAttribute("port", port);
            node.AddAttribute("user", user);
            node.AddAttribute("pwd", pwd);
            string _QueryString = builder.GetXML();

            DataSet dsResult = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(_QueryString);
            if (dsResult != null)
            {
                DataTable dt = dsResult.Tables["IE_FTP_ServerInfo_SET_RES"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    int retcode = 0;
                    bool parseSucc = int.TryParse(dt.Rows[0][0].ToString(), out retcode);
                    if (parseSucc && retcode > 0)
                    {
                        if (SavedFtpInfoServer != null) { SavedFtpInfoServer(this, new EventArgs()); } return true;
                    }
                }
            }

            LoggingService.Warn(DateTime.Now.ToString() + "保存ftp配置信息到服务器失败！");
            return false;
        }

        /// <summary>
        /// Shared by both workers; it only disposes the worker and ignores e.Error and e.Result.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.Dispose();
            }
        }

        /// <summary>
        /// Worker-thread counterpart of backWork_DoWork for reading; failures are only logged.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.ReadFtpInfoServer();
            }
            catch (Exception ex)
            {
                LoggingService.Warn("从服务器获取ftp配置信息失败", ex);
            }
        }

        /// <summary>
        /// Asks the data service for the current user's stored settings and reads the ip, port,
        /// user and pwd columns of the first row. The fields change only when both the IP and port
        /// checks pass; otherwise a warning is logged, the fields keep their old values and false
        /// is returned.
        /// </summary>
        private bool ReadFtpInfoServer()
        {
            ProtocolBuilder builder = new ProtocolBuilder("110071");
            ProtocolNode node = builder.CreateNode("IE_FTP_ServerInfo_QUERY");
            node.AddAttribute("user_id", ModuleManager.Instance.Context.User.ID);
            string _QueryString = builder.GetXML();
            DataSet dsResult = TORTAVIA.NetView.Proxy.DataService.Proxy.ProcessToDataSet(_QueryString);
            if (dsResult != null)
            {
                DataTable dt = dsResult.Tables["IE_FTP_ServerInfo_QUERY_RES"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    try
                    {
                        string ip_ = dt.Rows[0]["ip"].ToString();
                        string port_ = dt.Rows[0]["port"].ToString();
                        string user_ = dt.Rows[0]["user"].ToString();
                        string pwd_ = dt.Rows[0]["pwd"].ToString();
                        if (this.MatchIP(ip_) && this.MatchPort(port_))
                        {
                            ip = ip_;
                            port = port_;
                            user = user_;
                            pwd = pwd_;
                            // The event fires before the local copy is written, so handlers see
                            // the new fields while the file still holds the old ones.
                            if (ReadedFtpInfoServer != null) { ReadedFtpInfoServer(this, new EventArgs()); }
                            this.SaveLocal();//同时保存在本地
                            return true;
                        }
                        else
                        {
                            LoggingService.Warn("从服务器获取的IP或者端口号有问题！");
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            return false;

        }

        //匹配IP
        private bool MatchIP(string ip)
        {
            Regex rx = new Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$");
            Match m = rx.Match(ip);
            return m.Success;
        }

        private  bool MatchPort(string port)
        {
            // Any all-digit string passes, including the empty string, so an empty port from the
            // server is accepted by ReadFtpInfoServer.
            Regex rx = new Regex(@"^\d*$");
            Match m = rx.Match(port);
            return m.Success;
        }

        #region  用ftp上传下载文件

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="fileName">下载文件名</param>
        public bool DownLoadFile(string fileName)
        {
            // An empty IP or port returns false before any network call.
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(port)) { return false; }
            string localFilePath = Application.StartupPath + "\\AddIns\\Misc\\DeviceView\\Devices\\" + fileName;
            // fileName is joined to the local Devices folder and must still resolve inside it;
            // otherwise nothing is downloaded.
            if (!this.IsInDevicesFolder(localFilePath)) { return false; }
            // The remote file sits under /DeviceView/Devices/ with the same name as the local one.
            string url = "ftp://" + ip + ":" + port + "/DeviceView/Devices/" + fileName;
            FtpWebResponse response = null;
            Stream ftpStream = null;
            FileStream outputStream = null;
            try
            {
                FtpWebRequest reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(url));
                reqFtp.Method = WebRequestMethods.Ftp.DownloadFile;
                reqFtp.UseBinary = true;
                reqFtp.Credentials = new NetworkCredential(user, pwd);
                response = (FtpWebResponse)reqFtp.GetResponse();
                ftpStream = response.GetResponseStream();
                long cl = response.ContentLength;
                // FileMode.Create replaces any existing local file of that name.
                outputStream = new FileStream(localFilePath, FileMode.Create);
                int bufferSize = 2048;
                byte[] buffer = new byte[bufferSize];
                int readCount;
                // Copies in 2048-byte blocks until Read returns 0 at the end of the stream; a
                // 5000-byte file takes reads of 2048, 2048 and 904 bytes.
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }
                ftpStream.Close();
                outputStream.Close();
                response.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Closes whatever was opened before the failure and rethrows, so network errors
                // reach the caller rather than becoming false.
                if (ftpStream != null) ftpStream.Close();
                if (outputStream != null) outputStream.Close();
                if (response != null) response.Close();
                throw ex;
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="fileName">要上传的文件名</param>
        public bool UploadFile(string fileName)
        {
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(port)) { return false; }
            string localFilePath = Application.StartupPath + "\\AddIns\\Misc\\DeviceView\\Devices\\" + fileName;
            if (!this.IsInDevicesFolder(localFilePath)) { return false; }
            string path = "ftp://" + ip + ":" + port;
            string uploadUrl = path + "/DeviceView/Devices/" + fileName;
            // Both folders are created only when DeviceView is absent from the root listing; if it
            // exists, Devices is expected to be there already.
            if (!this.DirectoryExist(path, "DeviceView"))
            {
                this.MakeDir(path, "/DeviceView");
                this.MakeDir(path + "/DeviceView/", "Devices");
            }
            FileInfo fi = new FileInfo(localFilePath);
            FtpWebRequest reqFTP;
            reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(uploadUrl));
            reqFTP.Credentials = new NetworkCredential(user, pwd);
            reqFTP.KeepAlive = false;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
            reqFTP.UseBinary = true;
            // The upload size comes from the local file; FileInfo.Length throws
            // FileNotFoundException if the file is missing, before any stream is opened.
            reqFTP.ContentLength = fi.Length;
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            FileStream fs = fi.OpenRead();  //打开一个本地文本流
            try
            {
                // The request stream is fetched inside the try so that fs is closed if connecting
                // or writing fails.
                Stream strm = reqFTP.GetRequestStream(); //把本地文本流通过Request对象上传到服务器
                contentLen = fs.Read(buff, 0, buffLength);
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                }
                strm.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                fs.Close();
                throw ex;
            }
        }




        /// <summary>
        /// 创建目录文件夹
        /// </summary>
        /// <param name="ftpUri">ftp文件地址:格式：ftp://2222.doc</param>
        /// <param name="dirName">创建的目录名称，不含斜杠：格式：ABC</param>
        public void MakeDir(string ftpUri, string dirName)
        {
            // Lists ftpUri first and returns without sending a request when a listing entry equals
            // dirName after trimming.
            if (this.DirectoryExist(ftpUri, dirName)) { return; }

            try
            {
                FtpWebRequest reqFTP;
                reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(ftpUri + dirName));
                reqFTP.Method = WebRequestMethods.Ftp.MakeDirectory;
                reqFTP.UseBinary = true;
                reqFTP.Credentials = new NetworkCredential(user, pwd);
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                ftpStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 从本地初始化FTP信息
        /// </summary>
        public void InitFtpLocal()
        {
            // The settings dialog opens only when no usable local settings exist and
            // FrmFTPServerSetting.IsShowAgain is set.
            if (!this.ReadLocal() && FrmFTPServerSetting.IsShowAgain) { this.IsInited = (this.ShowGet()); } this.IsInited = true; 
        }

        private bool IsInDevicesFolder(string localFilePath)
        {
            // Both paths go through GetFullPath so that .. segments are resolved before comparing:
            // a fileName of ..\x.xml resolves into the DeviceView folder and fails the prefix
            // test, and an empty fileName resolves to the Devices folder itself and fails the
            // length test.
            string baseDir = Path.GetFullPath(Application.StartupPath + "\\AddIns\\Misc\\DeviceView\\Devices\\");
            string fullPath = Path.GetFullPath(localFilePath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && fullPath.Length > baseDir.Length;
        }

        private bool DirectoryExist(string ftpUri, string RemoteDirectoryName)
        {
            // Compares whole trimmed names, so an entry such as DeviceViewOld does not count as
            // DeviceView; errors from the listing reach the caller.
            string[] dirList = GetFilesDetailList(ftpUri);
            foreach (string str in dirList)
            {
                if (str.Trim() == RemoteDirectoryName.Trim())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 返回文件及子目录列表
        /// </summary>
        /// <returns></returns>
        private string[] GetFilesDetailList(string ftpUri)
        {
            try
            {
                StringBuilder result = new StringBuilder();
                FtpWebRequest ftp = (FtpWebRequest)System.Net.WebRequest.Create(new Uri(ftpUri));
                ftp.Credentials = new NetworkCredential(this.User, this.Pwd);
                // ListDirectory sends NLST, which returns bare names, one per line, rather than
                // detailed entries.
                ftp.Method = WebRequestMethods.Ftp.ListDirectory;

                WebResponse response = ftp.GetResponse();

                StreamReader reader = new StreamReader(response.GetResponseStream());

                string line = reader.ReadLine();
                while (line != null)
                {
                    result.Append(line);
                    result.Append("\n");
                    line = reader.ReadLine();
                }
                // Removes the trailing separator so Split adds no empty last entry; for an empty
                // listing the index is -1 and the result is a single empty string.
                int index = result.ToString().LastIndexOf("\n");
                if (index > 0)
                    result.Remove(index, 1);
                reader.Close();
                response.Close();
                return result.ToString().Split('\n');
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #endregion

        #region IMementoCapable 成员

        /// <summary>
        /// Writes the four settings and both origin flags under fixed keys; SetMemento reads the
        /// same keys, so renaming one stops existing files from loading that value.
        /// </summary>
        public Properties CreateMemento()
        {
            Properties properties = new Properties();
            properties.Set<string>("User", user);
            properties.Set<string>("Pwd", pwd);
            properties.Set<string>("IP", ip);
            properties.Set<string>("Port", port);
            properties.Set<bool>("IsLocalLoad", isLocalLoad);
            properties.Set<bool>("IsGetFromFtp", isGetFromFtp);
            return properties;
        }

        public void SetMemento(ICSharpCode.Core.Properties memento)
        {
            user = memento.Get<string>("User", "");
            pwd = memento.Get<string>("Pwd", "");
            ip = memento.Get<string>("IP", "");
            // Missing keys fall back to empty strings, port 21 and origin flags taken from the
            // current login mode.
            port = memento.Get<string>("Port", "21");
            isLocalLoad = memento.Get<bool>("IsLocalLoad", ModuleManager.Instance.IsLocalLogin);
            isGetFromFtp = memento.Get<bool>("IsGetFromFtp", !ModuleManager.Instance.IsLocalLogin);
           
        }

        #endregion
    }
}
