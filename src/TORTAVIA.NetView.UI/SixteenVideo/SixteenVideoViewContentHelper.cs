/*
 * Static entry points to the single video view. Open shows the view in the workbench or brings its
 * window forward, while Manager and CurrentLayout reach into that view's ViewPlayManager. Both
 * properties go through VideoViewContent.Instance, which recreates the view if its control was
 * disposed, so they can act on a view that is not shown.
 */
using System.Windows.Forms.Layout;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 打开视频视图, 读写它的当前布局
    /// </summary>
    public static class SixteenVideoViewContentHelper
    {
        /// <summary>
        /// 在工作台中显示视频视图(已显示时切换到它)
        /// </summary>
        public static void Open()
        {
            VideoViewContent content = VideoViewContent.Instance;
            // A view with no window, or one no longer in the workbench's collection, is shown
            // anew; otherwise its existing window is selected.
            if (content.WorkbenchWindow == null || !WorkbenchSingleton.Workbench.ViewContentCollection.Contains(content))
            {
                WorkbenchSingleton.Workbench.ShowView(content);
            }
            else
            {
                content.WorkbenchWindow.SelectWindow();
            }
        }

        /// <summary>
        /// 视频视图的视频管理器
        /// </summary>
        public static ViewPlayManager Manager
        {
            get { return VideoViewContent.Instance.ViewGroup.Manager; }
        }

        /// <summary>
        /// 视频视图的当前布局
        /// </summary>
        public static LayoutEngine CurrentLayout
        {
            get { return Manager.CurrentLayout; }
            set { Manager.CurrentLayout = value; }
        }
    }

    /// <summary>
    /// 打开视频视图的菜单命令
    /// </summary>
    public class ShowVideoViewContentCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            SixteenVideoViewContentHelper.Open();
        }
    }
}
