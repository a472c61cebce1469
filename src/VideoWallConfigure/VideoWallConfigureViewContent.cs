/*
 * Wraps the shared video wall configuration control as a workbench view; disposing the view
 * disposes the control, so the next open builds a new one.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace VideoWallConfigure
{
    /// <summary>
    /// 电视墙配置窗口
    /// </summary>
    [TORTAVIA.NetView.AddIn.LogoutClosed] // 墙和解码器属于这次登录（中心或本地），注销时关闭
    public class VideoWallConfigureViewContent : AbstractViewContent
    {
        public VideoWallConfigureViewContent()
        {
            this.TitleName = ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.ScreenWallConfig");
        }

        public override Control Control
        {
            // Every read goes through Instance, which recreates a disposed control, so this never
            // returns a disposed one.
            get { return VideoWallConfigureControl.Instance; }
        }

        public override void Dispose()
        {
            VideoWallConfigureControl.DisposeInstance();
        }
    }
}
