/*
 * Defines the task states and queue change kinds, plus StaticCollection, which holds the one
 * DownLoadCollection shared by the whole process. The saved concurrency limit is applied when the
 * holder is created; if nothing was saved, the collection's own default stays.
 */
namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 下载任务的状态
    /// </summary>
    public enum DownLoadingState
    {
        /// <summary>
        /// 停止（新建或暂停的任务）
        /// </summary>
        Stop,
        /// <summary>
        /// 等待空闲的下载名额
        /// </summary>
        WaitingDownload,
        Downloading,
        Downloaded
    }

    /// <summary>
    /// 按文件下载，或按时间段下载
    /// </summary>
    public enum DownloadType
    {
        DownloadByFile,
        DownloadByTime
    }

    /// <summary>
    /// 下载队列的变化
    /// </summary>
    public enum ItemChange
    {
        /// <summary>
        /// DownLoadNewControl treats any value other than ItemAdd as a removal.
        /// </summary>
        ItemAdd,
        ItemRemove
    }

    /// <summary>
    /// 全程序共用的下载队列
    /// </summary>
    public class StaticCollection
    {
        /// <summary>
        /// Created once during type initialization, and the private constructor allows no other
        /// instance.
        /// </summary>
        private static StaticCollection m_Instance = new StaticCollection();
        private DownLoadCollection m_Collection = new DownLoadCollection();

        private StaticCollection()
        {
            m_Collection.DownLoadMax = ICSharpCode.Core.PropertyService.Get(DownloadConfigure.DownLoadMaxKey, m_Collection.DownLoadMax);
        }

        public static StaticCollection Instance
        {
            get { return m_Instance; }
        }

        public DownLoadCollection Collection
        {
            get { return m_Collection; }
        }
    }
}
