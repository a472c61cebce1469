/*
 * Drives paged browsing of a camera list in the video view. StartBrowse opens the view, binds to
 * its ViewPlayManager and starts a timer whose ticks call PlayNextPage. The timer stops when the
 * manager reports through BrowseChanged that browsing has ended, when StopBrowse is called, or
 * when a tick finds browsing over.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 分页浏览: 把一组摄像机按当前布局分页播放, 每隔翻页时间(VideoConfigService.FlipTime 秒)翻到下一页.
    /// 停止所有播放时浏览结束.
    /// </summary>
    public class BrowseInPages
    {
        private static readonly BrowseInPages m_Instance = new BrowseInPages();
        private readonly Timer m_FlipTimer = new Timer();
        private ViewPlayManager m_Manager;

        private BrowseInPages()
        {
            m_FlipTimer.Tick += new EventHandler(m_FlipTimer_Tick);
        }

        public static BrowseInPages Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// 是否正在分页浏览
        /// </summary>
        public bool IsBrowsing
        {
            // False when no manager is bound, when it has been disposed, or when it is no longer
            // browsing.
            get { return m_Manager != null && !m_Manager.IsDisposed && m_Manager.IsBrowse; }
        }

        /// <summary>
        /// 打开视频视图并开始分页浏览
        /// </summary>
        public void StartBrowse(List<CameraDevice> Cameras, string Title)
        {
            if (Cameras == null || Cameras.Count == 0) return;
            SixteenVideoViewContentHelper.Open();
            ViewPlayManager manager = SixteenVideoViewContentHelper.Manager;
            // The handler moves to the current manager and is removed from the old one, so no
            // manager gets it twice.
            if (m_Manager != manager)
            {
                if (m_Manager != null) m_Manager.BrowseChanged -= new EventHandler(m_Manager_BrowseChanged);
                m_Manager = manager;
                m_Manager.BrowseChanged += new EventHandler(m_Manager_BrowseChanged);
            }
            m_Manager.StartBrowse(Cameras, Title);
            // FlipTime is in seconds with a floor of 1, so 0 gives 1000 ms and 5 gives 5000 ms.
            m_FlipTimer.Interval = Math.Max(1, VideoConfigService.FlipTime) * 1000;
            m_FlipTimer.Start();
        }

        /// <summary>
        /// 结束分页浏览
        /// </summary>
        public void StopBrowse()
        {
            m_FlipTimer.Stop();
            if (m_Manager != null && !m_Manager.IsDisposed) m_Manager.StopBrowse();
        }

        void m_Manager_BrowseChanged(object sender, EventArgs e)
        {
            if (!IsBrowsing) m_FlipTimer.Stop();
        }

        void m_FlipTimer_Tick(object sender, EventArgs e)
        {
            if (!IsBrowsing)
            {
                m_FlipTimer.Stop();
                return;
            }
            try
            {
                m_Manager.BeginUpdate();
                m_Manager.PlayNextPage();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            finally
            {
                // EndUpdate sits in finally, so a failing page switch still ends the update
                // started above.
                m_Manager.EndUpdate();
            }
        }
    }
}
