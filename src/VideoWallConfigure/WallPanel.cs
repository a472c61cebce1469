/*
 * Hosts the wall editor. A GraphControl sized to the wall sits at the top-left of an
 * auto-scrolling panel, and a WallProcession attached to that control does the drawing and
 * editing. This panel keeps the add-in toolbars current by re-evaluating them after every mouse
 * release on the control, every shape deletion and every WallChanged. CreateToolBars must run once
 * after construction; until then toolbars is null and UpdateToolBars does nothing.
 */
using System;
using System.Windows.Forms;
using GraphLib.UI;
using ICSharpCode.Core;

namespace VideoWallConfigure
{
    /// <summary>
    /// 电视墙的编辑面板：按墙的实际大小画出各屏（可滚动），可以画新屏、移动屏、
    /// 把解码器的输出通道拖到屏上。工具栏和右键菜单的 Owner 是本面板。
    /// </summary>
    public class WallPanel : UserControl
    {
        /// <summary>
        /// 面板的工具栏路径
        /// </summary>
        public const string ToolBarsPath = "/Zxvnms/Workbench/VideoWall/Wall/ToolBars";
        /// <summary>
        /// 屏的右键菜单路径
        /// </summary>
        public const string ContextMenuPath = "/Zxvnms/Workbench/VideoWall/Wall/ContextMenu";

        private Panel scrollPanel = new Panel();
        private GraphControl graphControl = new GraphControl();
        private ToolStrip[] toolbars;
        internal WallProcession wallAbstract;
        internal DecoderProcession decoderAbstract;

        public WallPanel()
        {
            scrollPanel.Dock = DockStyle.Fill;
            scrollPanel.AutoScroll = true;
            scrollPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            graphControl.Location = new System.Drawing.Point(0, 0);
            // Placed at the origin so that, once RefleshWall sizes it to the wall, any part wider
            // or taller than the panel is reached by scrolling.
            scrollPanel.Controls.Add(graphControl);
            this.Controls.Add(scrollPanel);
            // Created before this panel hooks MouseUp and ShapeDeleted, so its own handlers run
            // first. A screen drawn with the mouse is already added, and a deleted hit screen
            // already cleared, by the time the toolbars are re-evaluated.
            wallAbstract = new WallProcession(graphControl);
            decoderAbstract = new DecoderProcession();
            graphControl.MouseUp += new MouseEventHandler(graphControl_MouseUp);
            graphControl.DragOver += new DragEventHandler(graphControl_DragOver);
            graphControl.ShapeDeleted += delegate { UpdateToolBars(); };
            wallAbstract.WallChanged += delegate { UpdateToolBars(); };
        }

        /// <summary>
        /// 建立工具栏和右键菜单（在 VideoWallConfigureControl 建好之后，条件要用到它）
        /// </summary>
        internal void CreateToolBars()
        {
            if (AddInTree.ExistsTreeNode(ToolBarsPath))
            {
                toolbars = ToolbarService.CreateToolbars(this, ToolBarsPath);
                foreach (ToolStrip t in toolbars)
                {
                    t.Dock = DockStyle.Top;
                    // The scroll panel was added first, so it is laid out last and fills only the
                    // area left below the toolbars.
                    this.Controls.Add(t);
                }
            }
            if (AddInTree.ExistsTreeNode(ContextMenuPath))
            {
                graphControl.ContextMenuStrip = MenuService.CreateContextMenu(this, ContextMenuPath);
            }
        }

        /// <summary>
        /// 按当前的墙和选中的屏重新计算工具栏按钮的状态
        /// </summary>
        internal void UpdateToolBars()
        {
            if (toolbars != null)
            {
                foreach (ToolStrip t in toolbars)
                {
                    ToolbarService.UpdateToolbar(t);
                }
            }
        }

        private void graphControl_MouseUp(object sender, MouseEventArgs e)
        {
            UpdateToolBars();
        }

        /// <summary>
        /// 拖入解码器的输出通道时允许放到屏上
        /// </summary>
        private void graphControl_DragOver(object sender, DragEventArgs e)
        {
            // Only drag data carrying an output channel shows the copy cursor; anything else is
            // refused.
            e.Effect = e.Data.GetDataPresent(typeof(TORTAVIA.NetView.Module.Entity.OutputChannel)) ? DragDropEffects.Copy : DragDropEffects.None;
        }
    }
}
