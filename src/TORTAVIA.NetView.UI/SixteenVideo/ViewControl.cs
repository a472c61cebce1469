/*
 * Builds the video view: a SplitContainer with an Explorer on the left and a WorkArea on the
 * right, and the WorkArea holds the ViewGroup whose manager plays cameras. The Explorer's
 * selection and action events are routed to the WorkArea, which passes them to every work-area
 * control. When a camera is double-clicked, the video is brought back in front first and the
 * camera is then played in a free pane.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Entity;

namespace SixteenVideo
{
    /// <summary>
    /// 视频视图的控件: 左边浏览器(可隐藏), 右边工作区.
    /// 工作区控件到本控件的层次: 工作区控件 - WorkArea - SplitterPanel - SplitContainer - ViewControl.
    /// </summary>
    public class ViewControl : UserControl
    {
        private readonly SplitContainer m_Split = new SplitContainer();
        private readonly Explorer m_Explorer;
        private readonly ViewGroup m_ViewGroup;
        private readonly WorkArea m_WorkArea;

        public ViewControl()
        {
            SuspendLayout();
            m_Split.Dock = DockStyle.Fill;
            // With Panel1 fixed, resizing the view changes only the work area, so the explorer
            // keeps its width.
            m_Split.FixedPanel = FixedPanel.Panel1;
            m_Explorer = new Explorer();
            m_Explorer.Dock = DockStyle.Fill;
            m_Split.Panel1.Controls.Add(m_Explorer);
            m_ViewGroup = new ViewGroup();
            // The same ViewGroup instance goes to the WorkArea, which docks it as its bottom
            // layer, so the ViewGroup properties here and on WorkArea return one object.
            m_WorkArea = new WorkArea(m_ViewGroup);
            m_WorkArea.Dock = DockStyle.Fill;
            m_Split.Panel2.Controls.Add(m_WorkArea);
            Controls.Add(m_Split);
            // Set once the split is in place; with Panel1 fixed, 230 pixels stays the explorer
            // width.
            m_Split.SplitterDistance = 230;
            ResumeLayout(false);

            m_Explorer.ItemSelected += new EventHandler<IDNameEventArgs>(m_Explorer_ItemSelected);
            m_Explorer.ItemDoAction += new EventHandler<IDNameEventArgs>(m_Explorer_ItemDoAction);
        }

        public Explorer Explorer
        {
            get { return m_Explorer; }
        }

        public WorkArea WorkArea
        {
            get { return m_WorkArea; }
        }

        public ViewGroup ViewGroup
        {
            get { return m_ViewGroup; }
        }

        /// <summary>
        /// 是否显示左边的设备浏览器
        /// </summary>
        public bool IsShowDeviceTree
        {
            // Collapsing Panel1 hides the explorer and gives the work area the full width.
            get { return !m_Split.Panel1Collapsed; }
            set { m_Split.Panel1Collapsed = !value; }
        }

        /// <summary>
        /// 在空闲窗格中播放摄像机
        /// </summary>
        public bool PlayCamera(CameraDevice Camera)
        {
            // Delegates to the ViewGroup's manager and returns its result unchanged.
            return m_ViewGroup.Manager.PlayCamera(Camera);
        }

        void m_Explorer_ItemSelected(object sender, IDNameEventArgs e)
        {
            m_WorkArea.OnExplorerSelected(sender, e);
        }

        void m_Explorer_ItemDoAction(object sender, IDNameEventArgs e)
        {
            // 双击摄像机: 回到视频并播放
            CameraDevice camera = e.Item as CameraDevice;
            // ShowVideo runs before PlayCamera so that any active work-area control is hidden and
            // the pane that starts playing can be seen; items that are not cameras skip both
            // steps.
            if (camera != null)
            {
                m_WorkArea.ShowVideo();
                PlayCamera(camera);
            }
            // Forwarded for every item, cameras included, so work-area controls still see the
            // action after the video has been brought forward.
            m_WorkArea.OnExplorerDoAction(sender, e);
        }
    }
}
