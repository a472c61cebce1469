/*
 * An Explorer subclass whose only members supply the add-in tree paths from which its toolbars and
 * view contents are loaded. Both paths sit under the same VideoWall Explorer node.
 */
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;
using SixteenVideo;

namespace VideoWallConfigure {
	/// 电视墙、解码器设备视图 , 使用Explorer中的导航来代替左树，为旧版本的兼容传TreeView右键。 以迎合易用性设计
	public class WallDecoderExplorer : SixteenVideo.Explorer
	{
        /// 工具栏配置路径。
        protected override string ToolBarsPath
        {
            get
            {
                return "/Zxvnms/Workbench/VideoWall/Explorer/ToolBars";
            }
        }

        /// 内容实例配置文件路径。
        protected override string ViewContentPath
        {
            get
            {
                return "/Zxvnms/Workbench/VideoWall/Explorer/ViewContent";
            }
        }

        public WallDecoderExplorer()
        {
        }
    }
}
