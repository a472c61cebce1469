/*
 * Holds a single shared configuration control that puts the wall/decoder explorer beside the wall
 * editing panel. Instance creates it on demand and again after disposal. The constructor stores
 * itself in instance before anything else, and DisposeInstance disposes and forgets it.
 */
using System.Windows.Forms;

namespace VideoWallConfigure
{
    /// <summary>
    /// 电视墙配置：左侧电视墙与解码器视图（WallDecoderExplorer），右侧电视墙编辑面板。
    /// </summary>
    public class VideoWallConfigureControl : UserControl
    {
        private static VideoWallConfigureControl instance;

        /// <summary>
        /// 唯一的电视墙配置控件，关闭后再次取得时重新创建
        /// </summary>
        public static VideoWallConfigureControl Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    // The result is discarded because the constructor assigns instance itself.
                    new VideoWallConfigureControl();
                }
                return instance;
            }
        }

        internal static void DisposeInstance()
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.Dispose();
            }
            instance = null;
        }

        internal WallPanel wall;
        private WallDecoderExplorer explorer;

        private VideoWallConfigureControl()
        {
            // 命令和条件都通过 Instance 取得本控件，建工具栏之前就要能取到
            instance = this;
            this.Size = new System.Drawing.Size(1000, 700);
            wall = new WallPanel();
            wall.Dock = DockStyle.Fill;
            explorer = new WallDecoderExplorer();
            explorer.Dock = DockStyle.Fill;
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            split.Panel1.Controls.Add(explorer);
            split.Panel2.Controls.Add(wall);
            this.Controls.Add(split);
            // The splitter is set after the split is added, so the explorer panel starts 240
            // pixels wide; FixedPanel keeps that width when the control is resized.
            split.SplitterDistance = 240;
            wall.CreateToolBars();
        }
    }
}
