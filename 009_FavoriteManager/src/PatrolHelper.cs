using System;
using System.Collections.Generic;
using System.Windows.Forms.Layout;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using SixteenVideo;

namespace TORTAVIA.NetView.Module.Service
{
    /// <summary>
    /// 临时轮巡：把一组摄像机在视频窗口中按固定间隔轮流播放（收藏夹的“轮巡”）。
    /// 同一时刻只有一个临时轮巡，开始新的轮巡会先停止上一个。
    /// </summary>
    public class PatrolHelper
    {
        /// <summary>
        /// 轮巡间隔（秒）
        /// </summary>
        public const int DefaultInterval = 15;

        private static PatrolHelper m_Instance;
        private IntervalPatrol m_Patrol;

        private PatrolHelper()
        {
        }

        public static PatrolHelper Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PatrolHelper();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 当前的临时轮巡，未开始时为 null
        /// </summary>
        public IntervalPatrol Patrol
        {
            get { return m_Patrol; }
        }

        /// <summary>
        /// 在当前布局的窗口中轮巡这些摄像机：窗口数取布局窗口数与摄像机数中较小者。
        /// </summary>
        public bool StartPatrol(List<CameraDevice> cameras)
        {
            StopPatrol();
            List<PatrolNode> nodes = new List<PatrolNode>();
            foreach (CameraDevice camera in cameras)
            {
                nodes.Add(new PatrolNode(camera));
            }
            SixteenVideoViewContentHelper.Open();
            ViewPlayManager manager = VideoViewContent.Instance.ViewGroup.Manager;
            int windows = 1;
            AbstractLayoutEngine layout = manager.CurrentLayout as AbstractLayoutEngine;
            if (layout != null && layout.Count > 0)
            {
                windows = layout.Count;
            }
            List<int> videoNOs = new List<int>();
            for (int i = 0; i < windows && i < nodes.Count; i++)
            {
                videoNOs.Add(i);
            }
            m_Patrol = new IntervalPatrol(nodes, DefaultInterval, videoNOs);
            m_Patrol.Name = ResourceService.GetString("TORTAVIA.NetView.AddIns.FavoriteManager.Favorite");
            try
            {
                return manager.PlayPatrol(m_Patrol);
            }
            catch (PatrolException ex)
            {
                LoggingService.Error(ex);
                MessageService.ShowError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 停止临时轮巡
        /// </summary>
        public bool StopPatrol()
        {
            if (m_Patrol != null && m_Patrol.IsPatroling)
            {
                return m_Patrol.StopPatrol();
            }
            return false;
        }
    }
}
