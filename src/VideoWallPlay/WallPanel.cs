/*
 * Shows one local wall in a GraphControl through a WallProcession and selects a screen on mouse
 * down. Setting Wall passes the wall to the WallProcession and records whether the control already
 * has a size. The Resize handler then either rescales the existing layout with ChangeSize or, on
 * the first nonzero size, lays the wall out with RefleshWall.
 */
using System;
using System.Windows.Forms;
using GraphLib.UI;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace VideoWallPlay
{
    /// <summary>
    /// 显示一面本地电视墙的面板：墙上的屏由 WallProcession 画成 ScreenShape，按面板大小缩放。
    /// 点击选中屏，右键菜单取自 MenuPath（菜单的 Owner 为图形控件）。
    /// </summary>
    public class WallPanel : UserControl
    {
        protected GraphControl graphControl;
        internal WallProcession wallAbstract;
        private string menuPath = "/Zxvnms/Workbench/VideoWallPlay/Wall";
        /// <summary>
        /// 墙的屏是否已按面板的非零大小排列；否则面板有了大小时重新排列
        /// </summary>
        private bool sizedLayout;

        public WallPanel()
        {
            graphControl = new GraphControl();
            graphControl.Dock = DockStyle.Fill;
            graphControl.BackColor = System.Drawing.Color.FromArgb(0x20, 0x20, 0x20);
            this.Controls.Add(graphControl);
            wallAbstract = new WallProcession(graphControl);
            graphControl.MouseDown += new MouseEventHandler(wall_MouseDown);
            graphControl.Resize += new EventHandler(graphControl_Resize);
            // MenuPath is virtual and is read here in the base constructor, so an override runs
            // before the derived constructor body and cannot use values that body sets.
            string path = this.MenuPath;
            if (!string.IsNullOrEmpty(path) && AddInTree.ExistsTreeNode(path))
            {
                graphControl.ContextMenuStrip = MenuService.CreateContextMenu(graphControl, path);
            }
        }

        /// <summary>
        /// 电视墙图形的上下文菜单路径，空串表示没有菜单
        /// </summary>
        protected virtual string MenuPath
        {
            get { return menuPath; }
            set { menuPath = value; }
        }

        /// <summary>
        /// 面板显示的电视墙。墙没有宽高时取各屏的最大右下角，以便按比例显示
        /// </summary>
        internal LocalScreenWall Wall
        {
            get { return wallAbstract.Wall; }
            set
            {
                // Example: a wall with Width 0 whose screens end at right 1920 and bottom 1080
                // gets those sizes; because Math.Max is used, a positive side is also raised if a
                // screen reaches past it.
                if (value != null && (value.Width <= 0 || value.Height <= 0))
                {
                    foreach (TORTAVIA.NetView.Module.Entity.SingleScreen s in value.Screens)
                    {
                        value.Width = Math.Max(value.Width, s.Bounds.Right);
                        value.Height = Math.Max(value.Height, s.Bounds.Bottom);
                    }
                }
                wallAbstract.Wall = value;
                sizedLayout = graphControl.Width > 0 && graphControl.Height > 0;
            }
        }

        private void graphControl_Resize(object sender, EventArgs e)
        {
            // Skipped while either the control or the wall has no area, so sizedLayout stays false
            // until a real size arrives.
            if (graphControl.Width <= 0 || graphControl.Height <= 0 || wallAbstract.Wall.Width <= 0 || wallAbstract.Wall.Height <= 0)
            {
                return;
            }
            if (sizedLayout)
            {
                wallAbstract.ChangeSize();
            }
            else
            {
                wallAbstract.RefleshWall();
                sizedLayout = true;
            }
        }

        /// <summary>
        /// 按下鼠标选中所点的屏
        /// </summary>
        protected virtual void wall_MouseDown(object sender, MouseEventArgs e)
        {
            // A click on empty space, where HitedScreen is null, keeps the current selection.
            if (wallAbstract.HitedScreen != null)
            {
                wallAbstract.SelectShape(wallAbstract.HitedScreen);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                wallAbstract.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
