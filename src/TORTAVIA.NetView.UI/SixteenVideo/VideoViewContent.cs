/*
 * Singleton workbench view whose control is a ViewControl, exposing that control's ViewGroup and
 * Explorer. Instance creates the view lazily and creates a new one once the old control has been
 * disposed, so closing the view does not leave callers holding a dead one.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace SixteenVideo
{
    /// <summary>
    /// 实时视频视图: 左边是设备浏览器, 右边是工作区(多画面视频, 以及电子地图等工作区控件)
    /// </summary>
    [LogoutClosed]
    public class VideoViewContent : AbstractViewContent
    {
        private static VideoViewContent instance;

        private ViewControl m_ViewControl;

        /// <summary>
        /// Private, so views are created only through Instance.
        /// </summary>
        private VideoViewContent()
        {
            m_ViewControl = new ViewControl();
            this.TitleName = ResourceService.GetString("TORTAVIA.NetView.AddIns.SixteenVideo.TitleName");
        }

        /// <summary>
        /// 唯一的视频视图, 关闭(控件被释放)后重新建立
        /// </summary>
        public static VideoViewContent Instance
        {
            get
            {
                // IsDisposed is the test for a closed view: Dispose disposes m_ViewControl, and a
                // disposed control can't be shown again.
                if (instance == null || instance.m_ViewControl.IsDisposed)
                {
                    instance = new VideoViewContent();
                }
                return instance;
            }
        }

        public override Control Control
        {
            get { return m_ViewControl; }
        }

        /// <summary>
        /// 多画面视频
        /// </summary>
        public ViewGroup ViewGroup
        {
            get { return m_ViewControl.ViewGroup; }
        }

        /// <summary>
        /// 设备浏览器
        /// </summary>
        public Explorer Explorer
        {
            get { return m_ViewControl.Explorer; }
        }

        public override void Dispose()
        {
            // The control is disposed before the base class runs, which marks this instance for
            // replacement by Instance.
            m_ViewControl.Dispose();
            base.Dispose();
        }
    }
}
