/*
 * Keeps a list of DownloadState tasks and caps how many run at once. Adding a task subscribes the
 * collection to its DownloadStateTrans event, marks it WaitingDownload and starts it if fewer than
 * DownLoadMax tasks are Downloading. Whenever a task reports Stop or Downloaded, the handler calls
 * DownLoadNext, which starts waiting tasks in list order until the cap is reached.
 * DownloadListState, set through StartAll and StopAll, restarts or halts the whole list. The
 * running count is recomputed from the tasks' own states on each read, and ItemChangeEvent tells
 * the UI about additions and deletions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTAVIA.NetView.UI;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 下载任务队列序列，统一管理队列内的每一个下载任务
    /// 负责多个下载任务同时运行的按顺序转接
    /// </summary>
    public class DownLoadCollection : ICollection<DownloadState>, IDisposable
    {
        #region 构造函数和私有成员
        /// <summary>
        /// Tasks in insertion order; this order decides which waiting task DownLoadNext and
        /// StartAll start first.
        /// </summary>
        private IList<DownloadState> downloadList;

        public DownLoadCollection()
        {
            downloadList = new List<DownloadState>();
        }
        #endregion

        #region 自身的逻辑和方法
        /// <summary>
        /// Setting this flag acts on the tasks at once; reading it says nothing about whether any
        /// task is actually running.
        /// </summary>
        private bool m_DownloadListState = true;
        /// <summary>
        /// 整个下载任务队列的总体状态
        /// true-队列在下载有效队列的所有任务
        /// false-队列停止任务下载，除非是单个任务强制启动，
        /// 单个强制启动的任务结束下载后，队列状态还是为false
        /// </summary>
        public bool DownloadListState
        {
            get { return m_DownloadListState; }
            set
            {
                m_DownloadListState = value;

                if (!m_DownloadListState)
                {
                    
                    // Tasks that are not running are set to Stop first. Each Stop raises
                    // DownloadStateTrans, and the handler calls DownLoadNext, which only starts
                    // WaitingDownload tasks. Clearing the waiting ones before stopping the running
                    // ones keeps the freed slots from being refilled.
                    foreach (DownloadState item in downloadList)
                    {
                        if (item.DownLoadingState != DownLoadingState.Downloading)
                        {
                            Stop(item);
                        }
                    }
                    // The collection's Stop forces every task except a Downloaded one into Stop,
                    // even when no download was running, and stops the player of each running
                    // task.
                    foreach (DownloadState item in downloadList)
                    {
                        Stop(item);
                        LoggingService.Debug("Stop:" + item.DownLoadingState.ToString());
                    }
                    
                }
                else
                {
                    foreach (DownloadState item in downloadList)
                    {
                        LoggingService.Debug("BeginStart:" + item.DownLoadingState.ToString());
                        //如果正在下载或者是已经完成了下载的任务，则不再进行下载
                        if (item.DownLoadingState != DownLoadingState.Downloading &&
                            item.DownLoadingState != DownLoadingState.Downloaded)
                        {

                            // Marking the task WaitingDownload lets Download accept it even when
                            // it was Stop, and leaves it queued if the cap is reached. Example:
                            // with a cap of 5 and 5 running, a stopped task waits and starts when
                            // one of the five reports Stop or Downloaded.
                            item.DownLoadingState = DownLoadingState.WaitingDownload;
                            if (this.DownloadingCount < this.m_DownLoadMax)
                            {
                                Download(item);
                            }
                        }
                        LoggingService.Debug("EndStart:" + item.DownLoadingState.ToString());
                    }
                    
                }

            }
        }

        /// <summary>
        /// 将任务置为等待下载，未达到下载上限时启动该任务的下载
        /// </summary>
        public bool Download(DownloadState ds)
        {
            // Returns true only when the task actually started. A task queued because the cap is
            // reached, or one already Downloading or Downloaded, returns false. A DownLoadMax of
            // zero or less means no task starts here.
            if (ds.DownLoadingState == DownLoadingState.Stop ||
                ds.DownLoadingState == DownLoadingState.WaitingDownload)
            {
                ds.DownLoadingState = DownLoadingState.WaitingDownload;
                if (this.DownloadingCount < this.DownLoadMax)
                {
                    return ds.Download();
                }
            }
            return false;
        }
        public bool Stop(DownloadState ds)
        {
            // DownloadState.Stop only acts on a Downloading task, so a waiting task returns false
            // but is still set to Stop below. Downloaded tasks keep their state.
            bool isStopSuccess = ds.Stop();
            if (ds.DownLoadingState != DownLoadingState.Downloaded)
            {
                ds.DownLoadingState = DownLoadingState.Stop;
            }
            return isStopSuccess;
        }

        /// <summary>
        /// The setter does not validate the value, and changing it starts or stops nothing until
        /// the next Download or DownLoadNext call.
        /// </summary>
        private int m_DownLoadMax = 5;
        /// <summary>
        /// 队列容许同时运行的下载任务的上限
        /// 默认为５
        /// </summary>
        public int DownLoadMax
        {
            get { return m_DownLoadMax; }
            set { m_DownLoadMax = value; }
        }
        /// <summary>
        /// 实际的队列中正在运行的任务数
        /// 其值不能大于下载上限
        /// </summary>
        public int DownloadingCount
        {
            get
            {
                // Counted by scanning the list on every read, so the result follows state changes
                // made anywhere, including inside a task's own Download or completion handler.
                int count = 0;
                foreach (DownloadState item in downloadList)
                {
                    if (item.DownLoadingState == DownLoadingState.Downloading)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// 全部队列开启下载任务
        /// </summary>
        public void StartAll()
        {
            this.DownloadListState = true;
        }
        /// <summary>
        /// 全部队列停止下载任务
        /// </summary>
        public void StopAll()
        {
            this.DownloadListState = false;
        }
        /// <summary>
        /// 启动下一个正在等待下载的任务
        /// </summary>
        public void DownLoadNext()
        {
            // DownloadingCount is read again for each item, so every task started here counts
            // against the cap for the next one. Example: with a cap of 5, 4 running and waiting
            // tasks A then B, A starts, the count becomes 5 and B stays waiting.
            foreach (var item in downloadList)
            {
                if (this.DownloadingCount < m_DownLoadMax &&
                    item.DownLoadingState == DownLoadingState.WaitingDownload)
                {
                    this.Download(item);
                }
            }
        }
        #endregion

        /// <summary>
        /// 有新的下载任务加入队列，主动将该下载任务放入队列开启执行
        /// </summary>
        public void Add(DownloadState item)
        {

            // Duplicates are judged by file name (see Contains), so a second task for the same
            // file is ignored without notice. The ItemAdd event is raised before the task is
            // queued or started.
            if (this.Contains(item) == false)
            {
                downloadList.Add(item);
                this.OnItemChangeEvent(new ItemChangeEventArgs(item, ItemChange.ItemAdd));
                item.DownLoadingState = DownLoadingState.WaitingDownload;
                item.DownloadStateTrans += new EventHandler<DownLoadEventArgs>(item_DownloadStateTrans);
                if (this.DownloadingCount < this.DownLoadMax)
                {
                    Download(item);
                }
            }
        }

        /// <summary>
        /// With autoDownload false, the task is only stored and hooked. No ItemAdd event is raised,
        /// its state is left as it is and it is not started. DownLoadNext still starts it later if
        /// its state is WaitingDownload.
        /// </summary>
        public void Add(DownloadState item, bool autoDownload)
        {
            if (this.Contains(item) == false)
            {
                downloadList.Add(item);
                item.DownloadStateTrans += new EventHandler<DownLoadEventArgs>(item_DownloadStateTrans);
                if (autoDownload == true)
                {
                    this.OnItemChangeEvent(new ItemChangeEventArgs(item, ItemChange.ItemAdd));
                    item.DownLoadingState = DownLoadingState.WaitingDownload;
                    if (this.DownloadingCount < this.DownLoadMax)
                    {
                        Download(item);
                    }
                }
            }
        }

        void item_DownloadStateTrans(object sender, DownLoadEventArgs e)
        {
            // A Stop or Downloaded transition may have freed a slot, so waiting tasks are started
            // here; this is what chains queued downloads one after another.
            if (e.DownLoadState.DownLoadingState == DownLoadingState.Stop ||
                e.DownLoadState.DownLoadingState == DownLoadingState.Downloaded)
            {
                this.DownLoadNext();
            }
        }

        /// <summary>
        /// 将下载任务从下载队列中移除，如果该下载任务正在进行，需要首先停止下载任务
        /// </summary>
        public void Delete(DownloadState item)
        {

            // A running task is stopped first, and its own Stop sets it to Stop, which runs
            // DownLoadNext while it is still listed, so a waiting task can take its slot. The task
            // is then disposed, and the UI learns of the removal through ItemRemove.
            if (this.Contains(item) == true)
            {
                if (item.DownLoadingState == DownLoadingState.Downloading)
                {
                    item.Stop();
                }
                item.Dispose();
                downloadList.Remove(item);
                this.OnItemChangeEvent(new ItemChangeEventArgs(item, ItemChange.ItemRemove));
            }
        }


        public void Clear()
        {
            // StopAll runs first so every listed task is stopped before the list is emptied. The
            // cleared tasks are not disposed, and no ItemChangeEvent is raised for them.
            StopAll();
            downloadList.Clear();
        }
        /// <summary>
        /// 判断已有的下载任务中是否有相同文件名的文件队列
        /// </summary>
        public bool Contains(DownloadState item)
        {
            // Matches on FileDetail.FileName rather than object identity, so both tasks must have
            // FileDetail set.
            foreach (DownloadState ds in downloadList)
            {
                if (ds.FileDetail.FileName == item.FileDetail.FileName)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(DownloadState[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// 获取下载队列的实际长度
        /// </summary>
        public int Count
        {
            get { return downloadList.Count; }
        }
        /// <summary>
        /// 查询当前队列状态是否为只读
        /// 当前暂时设置为队列是可写的状态
        /// 即增加或删除下载任务是不影响当前队列进行下载状态
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(DownloadState item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEnumerator<DownloadState> GetEnumerator()
        {
            // Hands out the list's own enumerator, so adding or deleting tasks while enumerating
            // throws InvalidOperationException, as with any List<T>.
            return downloadList.GetEnumerator();
        }

        #region IEnumerable 成员
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
        /// <summary>
        /// 该事件用于下载列表的变化情况刷新给ＵＩ界面
        /// </summary>
        public event EventHandler<ItemChangeEventArgs> ItemChangeEvent;

        protected void OnItemChangeEvent(ItemChangeEventArgs e)
        {
            if (ItemChangeEvent != null)
                ItemChangeEvent(this, e);
        }

        /// <summary>
        /// Carries the affected task and the kind of change; this class raises it with ItemAdd and
        /// ItemRemove.
        /// </summary>
        public class ItemChangeEventArgs : EventArgs
        {
            private DownloadState m_DownloadState;
            private ItemChange m_ItemChange;
            public ItemChangeEventArgs(DownloadState ds, ItemChange ic)
            {
                this.DownloadState = ds;
                this.ItemChange = ic;
            }

            public DownloadState DownloadState
            {
                get { return m_DownloadState; }
                set { m_DownloadState = value; }
            }

            public ItemChange ItemChange
            {
                get { return m_ItemChange; }
                set { m_ItemChange = value; }
            }
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // Releases each task's player but keeps the tasks in the list.
            foreach (var item in downloadList)
            {
                item.Dispose();
            }
        }

        #endregion
    }
}
