/*
 * Shows a screen wall as one ScreenWallUnit per screen, each placed by scaling the screen's bounds
 * to the control's size. Assigning ScreenWall disposes the old units, builds new ones bound to
 * each screen's first decode channel, and selects the first unit. InitUnit, which
 * ScreenUnitContainer also uses for split screens, gives every unit its context menu, drag and
 * drop, and click selection. These come through static handlers that climb the parent chain to
 * find the owning manager. SelectedItem keeps at most one unit highlighted and raises
 * SelectedItemChanged only on a real change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 电视墙控制台：一面电视墙的每个屏显示为一个 ScreenWallUnit，按屏在墙上的位置缩放排列。
    /// 单元可以选中，拖入摄像机ID即在该单元的解码通道上播放，右键菜单取自 ContextMenuPath。
    /// </summary>
    public class ScreenWallUnitManager : UserControl
    {
        /// <summary>
        /// 电视墙单元缺省的上下文菜单路径
        /// </summary>
        public const string DefaultContextMenuPath = "/Zxvnms/Workbench/VideoWallPlay/ScreenWallUnit";

        /// <summary>
        /// Set once by the constructor; every rebuild gives new units this path.
        /// </summary>
        private string m_ContextMenuPath = DefaultContextMenuPath;
        private ScreenWall m_ScreenWall;
        private ScreenWallUnit m_SelectedItem;

        /// <summary>
        /// 选中的单元改变
        /// </summary>
        public event EventHandler SelectedItemChanged;

        public ScreenWallUnitManager()
        {
            this.BackColor = Color.Black;
        }

        public ScreenWallUnitManager(string contextMenuPath) : this()
        {
            m_ContextMenuPath = contextMenuPath;
        }

        public string ContextMenuPath
        {
            get { return m_ContextMenuPath; }
        }

        /// <summary>
        /// 显示的电视墙，设置后重建所有单元
        /// </summary>
        public ScreenWall ScreenWall
        {
            get { return m_ScreenWall; }
            set
            {
                m_ScreenWall = value;
                // Runs on every assignment, even of the same wall, so the units and the selection
                // are rebuilt each time.
                Init();
            }
        }

        /// <summary>
        /// 选中的单元（也可以是分割后的子单元）
        /// </summary>
        public ScreenWallUnit SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                // Assigning the unit that is already selected does nothing and raises no event.
                if (m_SelectedItem != value)
                {
                    // A previous selection that has since been disposed is skipped rather than
                    // unhighlighted.
                    if (m_SelectedItem != null && !m_SelectedItem.IsDisposed)
                    {
                        m_SelectedItem.Select(false);
                    }
                    m_SelectedItem = value;
                    if (m_SelectedItem != null)
                    {
                        m_SelectedItem.Select(true);
                    }
                    if (SelectedItemChanged != null)
                    {
                        SelectedItemChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 按电视墙的屏建立单元
        /// </summary>
        protected virtual void Init()
        {
            this.SuspendLayout();
            // The selection is cleared before the units are disposed, so no disposed unit stays
            // selected; this raises SelectedItemChanged with no selection.
            SelectedItem = null;
            // Index 0 is removed and disposed each time because the collection shrinks, until no
            // child controls remain.
            while (this.Controls.Count > 0)
            {
                Control c = this.Controls[0];
                this.Controls.RemoveAt(0);
                c.Dispose();
            }
            if (m_ScreenWall != null)
            {
                foreach (SingleScreen screen in m_ScreenWall.Screens)
                {
                    ScreenWallUnit unit = new ScreenWallUnit(m_ScreenWall);
                    unit.Screen = screen;
                    // A screen with no output channel, or with no decode channels, gets a unit
                    // without a decode channel.
                    if (screen.OutputChannel != null && screen.OutputChannel.DecodeChannels.Count > 0)
                    {
                        unit.DecodeChannel = screen.OutputChannel.DecodeChannels[0];
                    }
                    InitUnit(unit, m_ContextMenuPath);
                    this.Controls.Add(unit);
                }
            }
            // Passing true performs the pending layout, so OnLayout positions the new units before
            // the first one is selected.
            this.ResumeLayout(true);
            if (this.Controls.Count > 0)
            {
                SelectedItem = this.Controls[0] as ScreenWallUnit;
            }
        }

        /// <summary>
        /// 向解码器查询各解码通道的状态，结果由各单元显示
        /// </summary>
        public void RefreshDecodeState()
        {
            if (m_ScreenWall != null)
            {
                DecodeService.GetDecodeState(m_ScreenWall);
            }
        }

        /// <summary>
        /// 墙的坐标范围：本地电视墙取其宽高，否则取各屏的最大右下角
        /// </summary>
        private SizeF WallExtent()
        {
            float w = 0, h = 0;
            LocalScreenWall local = m_ScreenWall as LocalScreenWall;
            // A local wall with a positive width and height defines the coordinate space directly,
            // whatever the screens' own bounds are.
            if (local != null && local.Width > 0 && local.Height > 0)
            {
                return new SizeF(local.Width, local.Height);
            }
            foreach (SingleScreen s in m_ScreenWall.Screens)
            {
                w = Math.Max(w, s.Bounds.Right);
                h = Math.Max(h, s.Bounds.Bottom);
            }
            // A wall with no screens, or only zero-sized ones, gets an extent of 1, so the scale
            // factors below never divide by zero.
            return new SizeF(w <= 0 ? 1 : w, h <= 0 ? 1 : h);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (m_ScreenWall == null)
            {
                return;
            }
            SizeF extent = WallExtent();
            // Example: an extent of 1920 by 1080 in a 960 by 540 client gives sx = sy = 0.5. A
            // screen spanning 960–1920 across and 0–540 down is then placed at (480, 0) with a
            // size of 480 by 270.
            float sx = this.ClientSize.Width / extent.Width;
            float sy = this.ClientSize.Height / extent.Height;
            // Only child units that have a screen are moved; any other child keeps its bounds.
            foreach (Control c in this.Controls)
            {
                ScreenWallUnit unit = c as ScreenWallUnit;
                if (unit != null && unit.Screen != null)
                {
                    ScreenBounds b = unit.Screen.Bounds;
                    unit.Bounds = Rectangle.Round(new RectangleF(b.Left * sx, b.Top * sy, (b.Right - b.Left) * sx, (b.Bottom - b.Top) * sy));
                }
            }
        }

        #region 单元
        /// <summary>
        /// 单元的公共设置：菜单、拖放、选中，以及按当前解码状态刷新显示
        /// </summary>
        internal static void InitUnit(ScreenWallUnit unit, string contextMenuPath)
        {
            unit.ContextMenuPath = contextMenuPath;
            unit.AllowDrop = true;
            unit.RefreshUISimply();
            unit.RefreshUIDeeply();
            // An empty path, or one that is not in the add-in tree, leaves the unit without a
            // context menu.
            if (contextMenuPath.Length > 0 && AddInTree.ExistsTreeNode(contextMenuPath))
            {
                // The same menu is assigned to the unit and, recursively, to every control inside
                // it, so right-clicking anywhere in the unit opens it.
                SetContextMenu(unit, MenuService.CreateContextMenu(unit, contextMenuPath));
            }
            // The handlers are attached again on each call, so InitUnit must run only once per
            // unit.
            unit.MouseDown += new MouseEventHandler(Unit_MouseDown);
            unit.DragEnter += new DragEventHandler(Unit_DragEnter);
            unit.DragDrop += new DragEventHandler(Unit_DragDrop);
        }

        private static void SetContextMenu(Control control, ContextMenuStrip menu)
        {
            control.ContextMenuStrip = menu;
            foreach (Control child in control.Controls)
            {
                SetContextMenu(child, menu);
            }
        }

        /// <summary>
        /// 单元所在的控制台（子单元在 ScreenUnitContainer 中，向上查找）
        /// </summary>
        internal static ScreenWallUnitManager FindManager(Control control)
        {
            // Walking up the parents lets a sub-unit inside a ScreenUnitContainer find the manager
            // above it. The result is null when the control is not inside a manager.
            while (control != null && !(control is ScreenWallUnitManager))
            {
                control = control.Parent;
            }
            return control as ScreenWallUnitManager;
        }

        private static void Unit_MouseDown(object sender, MouseEventArgs e)
        {
            ScreenWallUnit unit = sender as ScreenWallUnit;
            ScreenWallUnitManager manager = FindManager(unit);
            if (manager != null)
            {
                // Any mouse button selects the unit, including a right-click.
                manager.SelectedItem = unit;
            }
        }

        private static void Unit_DragEnter(object sender, DragEventArgs e)
        {
            ScreenWallUnit unit = sender as ScreenWallUnit;
            // Copy is offered only for text data over a unit whose screen has an output channel;
            // everything else is refused.
            e.Effect = (unit.Screen != null && unit.Screen.OutputChannel != null && e.Data.GetDataPresent(DataFormats.Text))
                ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// 拖入的文本是摄像机ID，在该单元上播放
        /// </summary>
        private static void Unit_DragDrop(object sender, DragEventArgs e)
        {
            ScreenWallUnit unit = sender as ScreenWallUnit;
            // A drop is ignored when the unit has no player. Otherwise the dropped text is looked
            // up as an ID among all camera devices.
            if (unit.Player != null && e.Data.GetDataPresent(DataFormats.Text))
            {
                IDNameCollection<SubItem> items = ModuleManagerHelper.GetItems(typeof(CameraDevice));
                // If the item found is not a CameraDevice, the as cast gives null and the drop
                // does nothing.
                CameraDevice camera = items[e.Data.GetData(DataFormats.Text).ToString()] as CameraDevice;
                if (camera != null)
                {
                    ScreenWallUnitManager manager = FindManager(unit);
                    if (manager != null)
                    {
                        // The unit that receives the drop is selected before it starts playing the
                        // camera.
                        manager.SelectedItem = unit;
                    }
                    unit.Player.PlayCamera(camera);
                }
            }
        }
        #endregion
    }
}
