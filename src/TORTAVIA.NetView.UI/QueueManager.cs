/*
 * Tracks play panes (IPlay) in two queues, waiting and playing, and moves a pane from one queue to
 * the other through its handlers. EntryPlayQueue and EntryWaitQueue have the EventHandler
 * signature, so they can be subscribed to pane events with the pane as sender. A static list of
 * pane numbers is read once from AlarmPlayWindowConfig.xml in the user's config directory.
 * PatrolNode, also defined here, pairs a required camera with an optional preset position.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.UI
{
    public class QueueManager
    {

        #region 配置文件
        /// <summary>
        /// Shared by all instances and filled by the static constructor. ExcludeList returns this
        /// same list, so callers can change it.
        /// </summary>
        private static List<int> m_ExcludeList = new List<int>();
        /// <summary>
        /// 告警联动配置文件
        /// </summary>
        private static readonly string FileName = "AlarmPlayWindowConfig.xml";
        #endregion

        /// <summary>
        /// Runs once, before the first use of QueueManager, and needs ModuleManager's user context
        /// to be available. If it throws, the type fails to initialise and later uses raise
        /// TypeInitializationException.
        /// </summary>
        static QueueManager()
        {
            ReadAlarmWindows();
        }

        /// <summary>
        /// 等待队列
        /// </summary>
        public IQueue WaitQueue = new ViewPlayQueue();
        /// <summary>
        /// 播放队列
        /// </summary>
        public IQueue PlayQueue = new ViewPlayQueue();
        /// <summary>
        /// 等待队列的头部，最先进入等待的窗格
        /// </summary>
        internal IPlay WaitHead
        {
            get { return WaitQueue.Head; }
        }

        /// <summary>
        /// 将指定播放窗格转移到播放队列，同时从等待队列中移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void EntryPlayQueue(object sender, EventArgs e)//入播放队列
        {
            // A sender that is not an IPlay is ignored.
            IPlay Temp = sender as IPlay;
            if (Temp != null)
            {
                // The pane leaves the wait queue only when PlayQueue.Add returns true; if Add
                // rejects it, the pane stays where it was.
                if (PlayQueue.Add(Temp))
                {
                    WaitQueue.Remove(Temp);
                }
            }
        }

        /// <summary>
        /// 将指定播放窗格转移到等待队列，同时从播放队列中移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void EntryWaitQueue(object sender, EventArgs e)//入等待队列
        {
            IPlay Temp = sender as IPlay;
            if (Temp != null)
            {
                // Mirrors EntryPlayQueue: the pane leaves the play queue only if WaitQueue.Add
                // accepts it.
                if (WaitQueue.Add(Temp))
                {
                    PlayQueue.Remove(Temp);
                }
            }
        }

        /// <summary>
        /// 清除2个queue
        /// </summary>
        internal void Clear()
        {
            WaitQueue.Clear();
            PlayQueue.Clear();
        }

        /// <summary>
        /// 从配置文件读取的需要排除的窗格
        /// </summary>
        public static List<int> ExcludeList
        {
            get { return m_ExcludeList; }
        }

        /// <summary>
        /// 直接读取配置文件，读到List里面
        /// </summary>
        private static void ReadAlarmWindows()
        {
            // Cleared first so that a repeated read does not add the entries twice.
            m_ExcludeList.Clear();
           string path = ICSharpCode.Core.FileUtility.Combine(
                TORTAVIA.NetView.Module.ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory,
                FileName);
           // A missing file leaves the list empty without any error.
           if (System.IO.File.Exists(path))
           {
               ICSharpCode.Core.Properties properties = ICSharpCode.Core.Properties.Load(path);
               // Only the element values are used; the element names are ignored. Repeated numbers
               // are all added, so a value of "3" under two names puts 3 in the list twice.
               foreach (string region in properties.Elements)
               {
                   // A value that is not a whole number is skipped.
                   int window;
                   if (int.TryParse(Convert.ToString(properties.Get(region)), out window))
                   {
                       m_ExcludeList.Add(window);
                   }
               }
           }
        }

    }

    /// <summary>
    /// 巡航节点类
    /// </summary>
    public class PatrolNode
    {
        #region 成员变量
        protected CameraDevice m_Camera;
        protected PreSetPosition m_PrePosition;
        #endregion
        #region 构造方法
        public PatrolNode(CameraDevice Camera)
        {
            // Camera is required. PrePosition may be null when the one-argument constructor is
            // used.
            if (Camera == null)
            {
                throw new ArgumentNullException();
            }
            m_Camera = Camera;
        }
        /// <summary>
        /// Chains to the camera constructor so the null check runs here too.
        /// </summary>
        public PatrolNode(CameraDevice Camera, PreSetPosition PrePosition):this(Camera)
        {
            m_PrePosition = PrePosition;
        }
        #endregion
        #region 公有属性
        public CameraDevice Camera
        {
            get { return m_Camera; }
        }
        public PreSetPosition PrePosition
        {
            get { return m_PrePosition; }
        }
        #endregion
    }

}
