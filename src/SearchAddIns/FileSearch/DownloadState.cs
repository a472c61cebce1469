/*
 * Represents one download task, with its file settings, download mode and live progress, and
 * drives a ViewPlay player to fetch the file. Download creates and initializes a player from the
 * module context, hooks its progress, parameter and stop events, and requests either a whole file
 * or a time slice. Every change to DownLoadingState is written into RealTimeDetail and announced
 * through DownloadStateTrans and DownloadingArgs. Progress updates raise only DownloadingArgs. The
 * player's stop notification counts as completion and marks the task Downloaded, while Stop and
 * Dispose uninitialize and dispose the player.
 */
using System;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 文件下载状态
    /// </summary>
    public class DownloadState : IDisposable
    {
        private FileForDownLoadAndPlay m_FileDetail;
        private DownloadType m_DownType;
        /// <summary>
        /// Created lazily by RealTimeDetail, so a new task starts in the Stop state.
        /// </summary>
        private RealTimeState m_RealTimeDetail;

        /// <summary>
        /// 下载任务出发的事件句柄
        /// </summary>
        public event EventHandler<DownLoadEventArgs> DownloadingArgs;
        /// <summary>
        /// 下载状态变化递交
        /// </summary>
        protected void OnDownloadingArgs(DownLoadEventArgs e)
        {
            if (this.DownloadingArgs != null)
                this.DownloadingArgs(this, e);
        }

        /// <summary>
        /// 下载状态变化的事件句柄
        /// </summary>
        public event EventHandler<DownLoadEventArgs> DownloadStateTrans;
        /// <summary>
        /// 下载状态变化递交
        /// </summary>
        protected void OnDownloadStateTrans(DownLoadEventArgs e)
        {
            if (this.DownloadStateTrans != null)
                this.DownloadStateTrans(this, e);
        }

        /// <summary>
        /// 文件下载相关设定
        /// </summary>
        public FileForDownLoadAndPlay FileDetail
        {
            get { return m_FileDetail; }
            set { m_FileDetail = value; }
        }
        /// <summary>
        /// 实施下载动作，不对下载类型做决断
        /// </summary>
        public DownloadType DownType
        {
            get { return m_DownType; }
            set { m_DownType = value; }
        }
        /// <summary>
        /// 下载实时状体设定
        /// </summary>
        public RealTimeState RealTimeDetail
        {
            get
            {
                // Lazy creation means DownLoadingState can always be read; after the first read,
                // the methods here use m_RealTimeDetail directly.
                if (m_RealTimeDetail == null)
                {
                    m_RealTimeDetail = new RealTimeState();
                }
                return m_RealTimeDetail;
            }
            set { m_RealTimeDetail = value; }
        }
        /// <summary>
        /// 当前下载任务的真实下载状态
        /// </summary>
        public DownLoadingState DownLoadingState
        {
            get
            {
                return this.RealTimeDetail.DownLoadingState;
            }
            set
            {
                // The value is stored before notifying, so handlers read the new state. Both
                // events fire on every assignment, even when the value is unchanged:
                // DownloadStateTrans first, then DownloadingArgs.
                this.RealTimeDetail.DownLoadingState = value;
                DownLoadEventArgs args = new DownLoadEventArgs(this);
                this.OnDownloadStateTrans(args);
                this.OnDownloadingArgs(new DownLoadEventArgs(this));
            }
        }
        /// <summary>
        /// 进行下载的动作，包括根据不同的下载类型生成下载包，对文件进行下载
        /// </summary>
        /// <returns>
        /// true-启动下载成功
        /// false-启动下载失败，任务可能已经被启动或已经下载完成
        /// </returns>
        public virtual bool Download()
        {
            // Only a Stop or WaitingDownload task starts; any other state returns false without
            // touching the player.
            if (this.DownLoadingState == DownLoadingState.Stop ||
                this.DownLoadingState == DownLoadingState.WaitingDownload)        
            {
                // Marked Downloading before the player exists, so a DownloadingCount read during
                // the resulting events already counts this task.
                this.DownLoadingState = DownLoadingState.Downloading;
                try
                {
                viewPlay = new ViewPlay();                
                viewPlay.Initialize(ModuleManager.Instance.Context.IP,
                    ModuleManager.Instance.Context.Port, ModuleManager.Instance.Context.User.ID);
                viewPlay.FilePlayingPercent += new EventHandler<PlayFilePercentArgs>(viewPlay_FilePlayingPercent);
                viewPlay.FileDownloadingPara += new EventHandler<FileDownloadingParatArgs>(viewPlay_FileDownloadingPara);
                viewPlay.AfterStopAction += new EventHandler(viewPlay_AfterStopAction);
                this.DownLoadingState = DownLoadingState.Downloading;

                // m_RealTimeDetail already exists here because the DownLoadingState reads above
                // created it.
                m_RealTimeDetail.BeginTime = DateTime.Now;
                m_RealTimeDetail.BeginTime = DateTime.Now;                
                if ( m_DownType == DownloadType.DownloadByFile)
                {

                    // The Farward text is parsed and flipped between 0 and 1 to choose the storage
                    // position: "0" gives 1 and "1" gives 0. A value that is not a number makes
                    // int.Parse throw, which reaches the catch below.
                    int b = int.Parse(m_FileDetail.Farward);
                    b += 1;
                    b = b % 2;
                    FileStorePostion position = (FileStorePostion)b;
                    VideoFile file = new VideoFile(m_FileDetail.Camera,
                        m_FileDetail.FileFullName, position, int.Parse(m_FileDetail.FileSize));
                    file.BakType = m_FileDetail.BakType;
                    file.IsN1Back = m_FileDetail.IsN1Bak;

                    file.DestinationFileName = m_FileDetail.DownLoadPath;

                    viewPlay.DownLoad(file);

                }
                else
                {
                    // Time-slice mode downloads the camera's recording between BeginTime and
                    // EndTime from FileStorePostion.Storage instead of a named file.
                    VideoFileTimeslice filetemp = new VideoFileTimeslice(m_FileDetail.Camera, ""
                    , this.m_FileDetail.BeginTime, this.m_FileDetail.EndTime
                    , FileStorePostion.Storage, m_FileDetail.DownLoadPath);

                    filetemp.BakType = m_FileDetail.BakType;
                    filetemp.IsN1Back = m_FileDetail.IsN1Bak;

                    viewPlay.DownLoadWithTime(filetemp);
                }
                }
                catch
                {
                    // On any failure the player's handlers are removed and the player is released.
                    // The task returns to Stop, which lets the collection start the next waiting
                    // task, and the exception is rethrown to the caller.
                    if (viewPlay != null)
                    {
                        viewPlay.FilePlayingPercent -= new EventHandler<PlayFilePercentArgs>(viewPlay_FilePlayingPercent);
                        viewPlay.FileDownloadingPara -= new EventHandler<FileDownloadingParatArgs>(viewPlay_FileDownloadingPara);
                        viewPlay.AfterStopAction -= new EventHandler(viewPlay_AfterStopAction);
                        this.Dispose();
                    }
                    this.DownLoadingState = DownLoadingState.Stop;
                    throw;
                }
                // True means the request was handed to the player, not that the file is complete;
                // completion arrives through viewPlay_AfterStopAction.
                return true;
            }
            return false;
        }

        void viewPlay_FileDownloadingPara(object sender, FileDownloadingParatArgs e)
        {
            // Stores the remaining time or the speed, whichever the argument reports. No event is
            // raised, so the values appear with the next progress notification.
            if(e.ParaType == TimeOrSpeed.NeedTime)
            {
                m_RealTimeDetail.NeedingTime = e.NeedingTime;
            }
            else if (e.ParaType == TimeOrSpeed.Speed)
            {
                m_RealTimeDetail.Speed = e.Speed;
            }
        }

        public void viewPlay_AfterStopAction(object sender, EventArgs e)
        {
            // Any AfterStopAction that reaches this handler counts as a finished download, because
            // Stop unhooks it first. Downloaded sets Percent to "1" and notifies the collection
            // before the player is released.
            this.DownLoadingState = DownLoadingState.Downloaded;
            viewPlay.FileDownloadingPara -= new EventHandler<FileDownloadingParatArgs>(viewPlay_FileDownloadingPara);
            viewPlay.FilePlayingPercent -= new EventHandler<PlayFilePercentArgs>(viewPlay_FilePlayingPercent);
            viewPlay.AfterStopAction -= new EventHandler(viewPlay_AfterStopAction);
            if (viewPlay.Initialized == true)
            {
                viewPlay.UnInitialize();
            }
            if (!viewPlay.IsDisposed)
            {
                viewPlay.Dispose();
            }
        }

        public void viewPlay_FilePlayingPercent(object sender, TORTAVIA.NetView.UI.PlayFilePercentArgs e)
        {
            // Each progress report moves EndTime to now and stores the percentage as text. It then
            // raises only DownloadingArgs, so the collection's queue logic is not involved.
            m_RealTimeDetail.EndTime = DateTime.Now;
            m_RealTimeDetail.Percent = e.PlayPercent.ToString();
            this.OnDownloadingArgs(new DownLoadEventArgs(this));
        }
        /// <summary>
        /// 停止下载的动作
        /// </summary>
        /// <returns>
        /// true-停止下载成功
        /// false-任务并未在运行、或者内部异常等原因导致的停止下载失败
        /// </returns>
        public bool Stop()
        {
            // Acts only on a Downloading task that has a player; otherwise it returns false and
            // changes nothing.
            if (this.DownLoadingState == DownLoadingState.Downloading &&
                viewPlay != null)
            {
                // The stop handler is removed before the player is stopped so that this stop is
                // not taken for completion and marked Downloaded.
                viewPlay.AfterStopAction -= new EventHandler(viewPlay_AfterStopAction);
                viewPlay.Stop();
                // Setting Stop clears timing and speed and raises DownloadStateTrans, which lets
                // the collection start a waiting task.
                this.DownLoadingState = DownLoadingState.Stop;
                viewPlay.FilePlayingPercent -= new EventHandler<PlayFilePercentArgs>(viewPlay_FilePlayingPercent);
                viewPlay.FileDownloadingPara -= new EventHandler<FileDownloadingParatArgs>(viewPlay_FileDownloadingPara);
                                
                if (viewPlay.Initialized == true)
                {
                    viewPlay.UnInitialize();
                }
                if (!viewPlay.IsDisposed)
                {
                    viewPlay.Dispose();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set by Download and kept after Stop or completion, which is why Dispose checks
        /// Initialized and IsDisposed before releasing it again.
        /// </summary>
        public ViewPlay viewPlay;
        public int BakType;
        public bool IsN1Back;
        #region IDisposable Members

        public void Dispose()
        {
            // Can be called repeatedly. It only releases a player that is still initialized or not
            // yet disposed, and it neither changes the download state nor raises events.
            if (viewPlay != null)
            {
                if (viewPlay.Initialized == true)
                {
                    viewPlay.UnInitialize();
                }
                if (!viewPlay.IsDisposed)
                {
                    viewPlay.Dispose();
                }
            }
        }

        #endregion
    }
}
