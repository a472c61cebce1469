/*
 * Workbench document window for video wall patrol. The static constructor registers this
 * assembly's image and string resources before the first instance is built, so the resource keys
 * read by the constructor and the other patrol classes can be found. Control returns the shared
 * VideoWallPatrolControl.Instance, and Dispose disposes that same instance.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace VideoWallPatrol
{
    /// <summary>
    /// 电视墙轮询窗口
    /// </summary>
    [TORTAVIA.NetView.AddIn.LogoutClosed] // 墙和解码器属于这次登录（中心或本地），注销时关闭
    public class VideoWallPatrolViewContent : AbstractViewContent, IDisposable
    {
        public VideoWallPatrolViewContent()
        {
            this.TitleName = ResourceService.GetString("VideoWallPatrol.TitleName");
        }
        static VideoWallPatrolViewContent()
        {
            // Runs once per type before the instance constructor, so the GetString call for the
            // title can find its key.
            ResourceService.RegisterImages("VideoWallPatrol.BitmapResources", typeof(VideoWallPatrolViewContent).Assembly);
            ResourceService.RegisterStrings("VideoWallPatrol.StringResources", typeof(VideoWallPatrolViewContent).Assembly);
        }
        public void Dispose()
        {
            ((IDisposable) VideoWallPatrolControl.Instance).Dispose();
            VideoWallPatrolControl.Instance.Dispose();
        }
        public override Control Control
        {
            // Every window returns the same singleton control rather than creating one of its own.
            get { return VideoWallPatrolControl.Instance; }
        }
    }
}
