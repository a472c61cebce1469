/*
 * Lays out the wall monitoring view: a device tree on the left, one tab per wall in the middle and
 * navigation on the right, with the splitters keeping both side panes fixed in width.
 * VideoWallControl builds the tabs once: a WallPanel per local wall when logged in locally,
 * otherwise a unit manager per server wall. It raises SelectedUnitChanged on tab switches and unit
 * selections. VideoWallPlayControl responds by moving its CameraChanged subscription to the new
 * unit and passing that unit to the navigation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphLib.Shapes;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace VideoWallPlay
{
    /// <summary>
    /// 电视墙监控：左侧设备树（把摄像机拖到屏上，拖动的数据是摄像机ID；或双击摄像机在选中的屏上播放），中间每面电视墙一页，
    /// 右侧导航（云镜控制、录像文件）。本地登录显示本地电视墙（WallPanel），否则显示服务器的电视墙（电视墙控制台）。
    /// </summary>
    public class VideoWallPlayControl : UserControl
    {
        private static VideoWallPlayControl instance;

        /// <summary>
        /// 唯一的电视墙监控控件，关闭后再次取得时重新创建
        /// </summary>
        public static VideoWallPlayControl Instance
        {
            get
            {
                // A disposed instance is replaced, so callers always get a usable control.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new VideoWallPlayControl();
                }
                return instance;
            }
        }

        /// <summary>
        /// 释放唯一的控件（视图关闭时）
        /// </summary>
        internal static void DisposeInstance()
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.Dispose();
            }
            // Cleared even when the instance was already disposed, so the next Instance call
            // builds a fresh control.
            instance = null;
        }

        internal VideoWallControl videoControl;
        private ClassicStyleControl deviceTree;
        private VideoWallNavigation navigation;
        private ScreenWallUnit selectedUnit;

        private VideoWallPlayControl()
        {
            this.Size = new System.Drawing.Size(1000, 700);
            SplitContainer outer = new SplitContainer();
            outer.Dock = DockStyle.Fill;
            SplitContainer inner = new SplitContainer();
            inner.Dock = DockStyle.Fill;

            deviceTree = new ClassicStyleControl();
            deviceTree.Dock = DockStyle.Fill;
            deviceTree.ItemDoAction += new EventHandler<IDNameEventArgs>(deviceTree_ItemDoAction);

            videoControl = new VideoWallControl();
            videoControl.Dock = DockStyle.Fill;
            videoControl.SelectedUnitChanged += new EventHandler(videoControl_SelectedUnitChanged);

            navigation = new VideoWallNavigation();
            navigation.Dock = DockStyle.Fill;

            outer.Panel1.Controls.Add(deviceTree);
            outer.Panel2.Controls.Add(inner);
            inner.Panel1.Controls.Add(videoControl);
            inner.Panel2.Controls.Add(navigation);
            this.Controls.Add(outer);
            outer.SplitterDistance = 220;
            // Leaves 260 pixels for the navigation while keeping the wall area at least 100 wide.
            // An inner width of 700 gives 440; a width of 300 gives 100.
            inner.SplitterDistance = Math.Max(inner.Width - 260, 100);
            inner.FixedPanel = FixedPanel.Panel2;
            // With both side panels fixed, resizing the view only grows or shrinks the wall area.
            outer.FixedPanel = FixedPanel.Panel1;
        }

        /// <summary>
        /// 服务器电视墙上选中的单元
        /// </summary>
        public ScreenWallUnit SelectedUnit
        {
            get { return videoControl.SelectedUnit; }
        }

        /// <summary>
        /// 重新查询当前电视墙的解码状态
        /// </summary>
        public void RefreshWall()
        {
            videoControl.RefreshSelectedWall();
        }

        private void videoControl_SelectedUnitChanged(object sender, EventArgs e)
        {
            // 选中的单元换了摄像机时，导航页（云镜控制等）也跟着换
            if (selectedUnit != null)
            {
                // Only one unit is followed at a time. The old unit is unhooked first so its
                // camera changes stop refreshing the navigation.
                selectedUnit.CameraChanged -= new EventHandler<IDNameEventArgs>(selectedUnit_CameraChanged);
            }
            selectedUnit = SelectedUnit;
            if (selectedUnit != null)
            {
                selectedUnit.CameraChanged += new EventHandler<IDNameEventArgs>(selectedUnit_CameraChanged);
            }
            // The navigation receives an empty list when no server unit is selected, as on a local
            // wall page.
            List<object> items = new List<object>();
            if (SelectedUnit != null)
            {
                items.Add(SelectedUnit);
            }
            navigation.SelectItem(items);
        }

        private void selectedUnit_CameraChanged(object sender, IDNameEventArgs e)
        {
            // A camera change in the followed unit reruns the whole selection update, so the
            // navigation rebinds to the same unit with its new camera.
            videoControl_SelectedUnitChanged(sender, e);
        }

        /// <summary>
        /// 关闭后不再跟随单元（单元仍挂在共用的解码通道上）
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (selectedUnit != null)
            {
                selectedUnit.CameraChanged -= new EventHandler<IDNameEventArgs>(selectedUnit_CameraChanged);
                selectedUnit = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 双击摄像机：在选中的屏上播放
        /// </summary>
        private void deviceTree_ItemDoAction(object sender, IDNameEventArgs e)
        {
            CameraDevice camera = e.Item as CameraDevice;
            if (camera == null)
            {
                return;
            }
            // A selected server unit with a player takes priority.
            if (SelectedUnit != null && SelectedUnit.Player != null)
            {
                SelectedUnit.Player.PlayCamera(camera);
            }
            else if (videoControl.videoWallAbstract.SelectedWallAbstract != null)
            {
                // Otherwise, the first selected shape on the local wall whose screen has an output
                // channel plays the camera, and the break keeps it to one screen.
                foreach (Shape shape in videoControl.videoWallAbstract.SelectedWallAbstract.Shapes)
                {
                    ScreenShape screen = shape as ScreenShape;
                    if (screen != null && screen.Selected && screen.Screen.OutputChannel != null)
                    {
                        screen.PlayerControl.PlayCamera(camera);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 各电视墙的页：本地登录每页一个 WallPanel，否则每页一个电视墙控制台
    /// </summary>
    internal class VideoWallControl : UserControl
    {
        /// <summary>
        /// Holds the wall abstraction of the current local page; SelectWall updates it on every tab
        /// switch.
        /// </summary>
        internal VideoWallProcession videoWallAbstract = new VideoWallProcession();
        private TabControl tabs = new TabControl();

        /// <summary>
        /// 服务器电视墙上选中的单元改变，或换了一页
        /// </summary>
        public event EventHandler SelectedUnitChanged;

        public VideoWallControl()
        {
            tabs.Dock = DockStyle.Fill;
            this.Controls.Add(tabs);
            // The login mode is read once, so all tabs are of one kind for the control's whole
            // life.
            if (ModuleManager.Instance.IsLocalLogin)
            {
                foreach (LocalScreenWall wall in videoWallAbstract.GetWallArr())
                {
                    TabPage page = new TabPage(wall.Name);
                    WallPanel panel = new WallPanel();
                    panel.Dock = DockStyle.Fill;
                    page.Controls.Add(panel);
                    tabs.TabPages.Add(page);
                    panel.Wall = wall;
                }
            }
            else
            {
                foreach (ScreenWall wall in ModuleManagerHelper.GetItems<ScreenWall>())
                {
                    TabPage page = new TabPage(wall.Name);
                    ProtocolScreenWallUnitManager manager = new ProtocolScreenWallUnitManager(ScreenWallUnitManager.DefaultContextMenuPath);
                    manager.Dock = DockStyle.Fill;
                    page.Controls.Add(manager);
                    tabs.TabPages.Add(page);
                    manager.ScreenWall = wall;
                    manager.SelectedItemChanged += new EventHandler(manager_SelectedItemChanged);
                }
            }
            // Subscribed only after all pages exist, and SelectWall is then called once directly,
            // so the initial selection is handled exactly once.
            tabs.SelectedIndexChanged += new EventHandler(tabs_SelectedIndexChanged);
            SelectWall();
        }

        private Control SelectedWallControl
        {
            get
            {
                // Each page holds exactly one control, the panel or the manager, so the first
                // child is the wall control. The result is null when there is no tab.
                if (tabs.SelectedTab == null || tabs.SelectedTab.Controls.Count == 0)
                {
                    return null;
                }
                return tabs.SelectedTab.Controls[0];
            }
        }

        public ScreenWallUnit SelectedUnit
        {
            get
            {
                ScreenWallUnitManager manager = SelectedWallControl as ScreenWallUnitManager;
                // Only server wall pages have units; a local page gives null.
                return manager == null ? null : manager.SelectedItem;
            }
        }

        /// <summary>
        /// 当前电视墙上（含分割出的子单元）正在回放该文件的单元
        /// </summary>
        public ScreenWallUnit FindUnit(object file)
        {
            return FindUnit(SelectedWallControl, file);
        }

        /// <summary>
        /// Depth-first search that checks a control before its children, so a unit is found before
        /// any sub-unit split out of it, and the first match in control order wins. A null file
        /// never matches, because units with no file are skipped.
        /// </summary>
        private static ScreenWallUnit FindUnit(Control parent, object file)
        {
            if (parent != null)
            {
                foreach (Control c in parent.Controls)
                {
                    ScreenWallUnit unit = c as ScreenWallUnit;
                    if (unit != null && unit.VideoFile != null && unit.VideoFile == file)
                    {
                        return unit;
                    }
                    ScreenWallUnit found = FindUnit(c, file);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private void tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectWall();
        }

        /// <summary>
        /// 当前页的墙成为选中的墙，并查询它的解码状态
        /// </summary>
        private void SelectWall()
        {
            WallPanel panel = SelectedWallControl as WallPanel;
            // Server pages set the selected local wall to null.
            videoWallAbstract.SelectedWallAbstract = panel == null ? null : panel.wallAbstract;
            RefreshSelectedWall();
            // Raised on every tab switch too, because the selected unit changes with the page.
            manager_SelectedItemChanged(this, EventArgs.Empty);
        }

        public void RefreshSelectedWall()
        {
            ScreenWallUnitManager manager = SelectedWallControl as ScreenWallUnitManager;
            if (manager != null)
            {
                // Server pages refresh their own decode state; local pages, or no page at all, go
                // through the wall abstraction.
                manager.RefreshDecodeState();
            }
            else
            {
                videoWallAbstract.RefleashSelectedWall();
            }
        }

        private void manager_SelectedItemChanged(object sender, EventArgs e)
        {
            if (SelectedUnitChanged != null)
            {
                SelectedUnitChanged(this, EventArgs.Empty);
            }
        }
    }
}
