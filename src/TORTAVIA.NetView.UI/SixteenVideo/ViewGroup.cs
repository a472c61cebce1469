/*
 * Stacks a dark title label above the video manager and keeps the label in step with the manager's
 * browse state. Each BrowseChanged copies BrowseTitle into the label and shows the label only
 * while browsing with a non-empty title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 多画面视频: 视频管理器, 分页浏览时上方显示浏览的标题
    /// </summary>
    public class ViewGroup : UserControl
    {
        private readonly ViewPlayManager m_Manager;
        private readonly Label m_Title = new Label();

        public ViewGroup()
        {
            SuspendLayout();
            m_Manager = new ViewPlayManager();
            m_Manager.Dock = DockStyle.Fill;
            m_Title.Dock = DockStyle.Top;
            m_Title.Height = 20;
            m_Title.TextAlign = ContentAlignment.MiddleLeft;
            m_Title.BackColor = Color.FromArgb(32, 32, 32);
            m_Title.ForeColor = Color.White;
            m_Title.Visible = false;
            Controls.Add(m_Manager);
            // The label is added after the manager, so it sits later in the collection. WinForms
            // docks later children first, so the Top label takes its 20-pixel strip and the Fill
            // manager gets the rest.
            Controls.Add(m_Title);
            BackColor = Color.Black;
            ResumeLayout(false);
            m_Manager.BrowseChanged += new EventHandler(m_Manager_BrowseChanged);
        }

        /// <summary>
        /// 视频管理器
        /// </summary>
        public ViewPlayManager Manager
        {
            get { return m_Manager; }
        }

        void m_Manager_BrowseChanged(object sender, EventArgs e)
        {
            m_Title.Text = m_Manager.BrowseTitle;
            // Browsing with an empty title keeps the label hidden, and the video keeps the full
            // height.
            m_Title.Visible = m_Manager.IsBrowse && m_Manager.BrowseTitle.Length > 0;
        }
    }
}
