/*
 * Shows the shared VideoWallPlayControl.Instance as a workbench view, and disposes any earlier
 * instance both when the view is created and when it is disposed.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace VideoWallPlay
{
    /// <summary>
    /// 电视墙监控窗口
    /// </summary>
    [TORTAVIA.NetView.AddIn.LogoutClosed] // 墙和解码器属于这次登录（中心或本地），注销时关闭
    public class VideoWallPlayViewContent : AbstractViewContent
    {
        public VideoWallPlayViewContent()
        {
            this.TitleName = ResourceService.GetString("TORTAVIA.NetView.AddIns.TV.Supervise");
            // 控件在创建时列出电视墙；条件判断可能在没有窗口时就建了它（此后新建的墙不在其中），新窗口用新控件
            VideoWallPlayControl.DisposeInstance();
        }

        public override Control Control
        {
            get { return VideoWallPlayControl.Instance; }
        }

        /// <summary>
        /// 再次打开时重新查询电视墙的解码状态
        /// </summary>
        public override void RedrawContent()
        {
            // RefreshWall runs on the same instance that Control returns, so reopening the view
            // updates the existing control in place.
            VideoWallPlayControl.Instance.RefreshWall();
        }

        public override void Dispose()
        {
            VideoWallPlayControl.DisposeInstance();
        }
    }
}
