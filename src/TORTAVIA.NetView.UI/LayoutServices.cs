/*
 * Provides the layout engines that arrange the video panes. Each layout has a singleton register
 * that builds its engine on the first request and returns that same engine afterwards, so all
 * callers share one instance per layout. LayoutServices collects the normal and wide-screen
 * registers from the add-in tree, falls back to built-in lists, caches them on first access, and
 * looks layouts up by ID or by largest pane count. FullScreenLayoutOne shows one chosen pane over
 * the whole container and hides the rest.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 布局注册器的基类: 第一次取布局时建立布局并缓存, 以后总返回同一个布局
    /// </summary>
    public abstract class LayoutRegister : ILayoutRegister
    {
        /// <summary>
        /// Built lazily by GetLayout and null until the first call.
        /// </summary>
        private AbstractLayoutEngine m_Layout;

        protected abstract AbstractLayoutEngine CreateLayout();

        public AbstractLayoutEngine GetLayout()
        {
            if (m_Layout == null)
            {
                m_Layout = CreateLayout();
                // The new engine gets a back-reference to the register that created it; this
                // happens only once, right after creation.
                m_Layout.Register = this;
            }
            return m_Layout;
        }
    }

    public class LayoutOneRegister : LayoutRegister
    {
        /// <summary>
        /// The private constructor and static instance make this the only register of its kind, so
        /// LayoutOne is created at most once. The registers below follow the same pattern.
        /// </summary>
        public static readonly LayoutOneRegister Instance = new LayoutOneRegister();
        private LayoutOneRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutOne(); }
    }

    public class LayoutFourRegister : LayoutRegister
    {
        public static readonly LayoutFourRegister Instance = new LayoutFourRegister();
        private LayoutFourRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutFour(); }
    }

    public class LayoutSixRegister : LayoutRegister
    {
        public static readonly LayoutSixRegister Instance = new LayoutSixRegister();
        private LayoutSixRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutSix(); }
    }

    public class LayoutEightRegister : LayoutRegister
    {
        public static readonly LayoutEightRegister Instance = new LayoutEightRegister();
        private LayoutEightRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutEight(); }
    }

    public class LayoutNineRegister : LayoutRegister
    {
        public static readonly LayoutNineRegister Instance = new LayoutNineRegister();
        private LayoutNineRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutNine(); }
    }

    public class LayoutThirteenRegister : LayoutRegister
    {
        public static readonly LayoutThirteenRegister Instance = new LayoutThirteenRegister();
        private LayoutThirteenRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutThirteen(); }
    }

    public class LayoutTwentyFiveRegister : LayoutRegister
    {
        public static readonly LayoutTwentyFiveRegister Instance = new LayoutTwentyFiveRegister();
        private LayoutTwentyFiveRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutTwentyFive(); }
    }

    public class Layout4X3Register : LayoutRegister
    {
        public static readonly Layout4X3Register Instance = new Layout4X3Register();
        private Layout4X3Register() { }
        protected override AbstractLayoutEngine CreateLayout() { return new Layout4X3(); }
    }

    public class LayoutWideFourRegister : LayoutRegister
    {
        public static readonly LayoutWideFourRegister Instance = new LayoutWideFourRegister();
        private LayoutWideFourRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutWideFour(); }
    }

    public class LayoutWideSixRegister : LayoutRegister
    {
        public static readonly LayoutWideSixRegister Instance = new LayoutWideSixRegister();
        private LayoutWideSixRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutWideSix(); }
    }

    public class LayoutWideNineRegister : LayoutRegister
    {
        public static readonly LayoutWideNineRegister Instance = new LayoutWideNineRegister();
        private LayoutWideNineRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutWideNine(); }
    }

    public class LayoutWideFifteenRegister : LayoutRegister
    {
        public static readonly LayoutWideFifteenRegister Instance = new LayoutWideFifteenRegister();
        private LayoutWideFifteenRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new LayoutWideFifteen(); }
    }

    public class FullScreenLayoutOneRegister : LayoutRegister
    {
        public static readonly FullScreenLayoutOneRegister Instance = new FullScreenLayoutOneRegister();
        private FullScreenLayoutOneRegister() { }
        protected override AbstractLayoutEngine CreateLayout() { return new FullScreenLayoutOne(); }
    }

    /// <summary>
    /// 全屏布局: 只显示一个窗格, 铺满整个容器
    /// </summary>
    public class FullScreenLayoutOne : AbstractLayoutEngine
    {
        private Control m_FullControl;

        internal FullScreenLayoutOne()
        {
            // A single pane, so this layout's pane count is 1.
            m_VideoCount = 1;
            LayoutID = "FullScreenLayoutOne";
            LayoutName = "全屏";
        }

        /// <summary>
        /// 要全屏显示的窗格
        /// </summary>
        internal Control FullControl
        {
            get { return m_FullControl; }
            set
            {
                // Setting the pane recomputes RealList at once, so the next Layout shows it.
                m_FullControl = value;
                OnFillData();
            }
        }

        protected override void OnFillData()
        {
            RealList.Clear();
            if (Owner == null) return;
            // The requested pane is used only while it is still one of the owner's controls;
            // otherwise the first control is used. With no controls the list stays empty and
            // nothing is selected.
            Control c = m_FullControl != null && Owner.Controls.Contains(m_FullControl) ? m_FullControl
                : (Owner.Controls.Count > 0 ? Owner.Controls[0] : null);
            if (c != null)
            {
                RealList.Add(c);
                m_SelectedControl = c;
            }
        }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            base.Layout(container, layoutEventArgs);
            Control Con = container as Control;
            // When the owning ViewPlayManager has IsRaiseEvents off, bounds and visibility are
            // left untouched.
            if (m_Owner is ViewPlayManager && !(m_Owner as ViewPlayManager).IsRaiseEvents) { return false; }
            Con.SuspendLayout();
            foreach (Control c in Con.Controls)
            {
                // Only the pane in RealList gets the whole client area; every other control is
                // hidden rather than resized.
                bool full = RealList.Contains(c);
                if (full)
                {
                    c.Bounds = Con.ClientRectangle;
                }
                c.Visible = full;
            }
            // ResumeLayout(false) avoids starting another layout pass from inside this one.
            Con.ResumeLayout(false);
            ActivateControl(RealList.Count > 0 ? RealList[0] : null);
            // Returning false tells WinForms that the parent does not need to lay itself out
            // again.
            return false;
        }

        /// <summary>
        /// With a single pane there is nowhere to move, so navigation does nothing.
        /// </summary>
        public override void Next() { }
        public override void Up() { }
        public override void Down() { }
        public override void Left() { }
        public override void Right() { }
    }

    /// <summary>
    /// 布局服务: 普通屏和宽屏的布局注册器, 取自插件树 NormalLayoutPath 和 WideLayoutPath 下的 ILoadRegister,
    /// 插件树里没有时用全部内置布局
    /// </summary>
    public static class LayoutServices
    {
        public const string NormalLayoutPath = "/Zxvnms/Workbench/SixteenVideos/Layouts/Normal";
        public const string WideLayoutPath = "/Zxvnms/Workbench/SixteenVideos/Layouts/Wide";

        private static List<ILayoutRegister> m_NormalLayoutRegister;
        private static List<ILayoutRegister> m_WideLayoutRegister;

        /// <summary>
        /// Builds every ILoadRegister under the path and asks each one for its register. Any
        /// exception while building is logged, and whatever was collected up to that point is kept.
        /// The defaults are used only when the result is empty and are never merged with add-in
        /// registers.
        /// </summary>
        private static List<ILayoutRegister> Load(string path, ILayoutRegister[] defaults)
        {
            List<ILayoutRegister> list = new List<ILayoutRegister>();
            try
            {
                foreach (ILoadRegister loader in AddInTree.BuildItems<ILoadRegister>(path, null, false))
                {
                    list.Add(loader.GetRegister());
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            if (list.Count == 0)
            {
                list.AddRange(defaults);
            }
            return list;
        }

        public static List<ILayoutRegister> NormalLayoutRegister
        {
            get
            {
                // Built once. The same list instance is returned afterwards, so changes a caller
                // makes to it are seen by every later caller.
                if (m_NormalLayoutRegister == null)
                {
                    m_NormalLayoutRegister = Load(NormalLayoutPath, new ILayoutRegister[] { LayoutOneRegister.Instance, LayoutFourRegister.Instance,
                        LayoutSixRegister.Instance, LayoutEightRegister.Instance, LayoutNineRegister.Instance, LayoutThirteenRegister.Instance,
                        LayoutTwentyFiveRegister.Instance });
                }
                return m_NormalLayoutRegister;
            }
        }

        public static List<ILayoutRegister> WideLayoutRegister
        {
            get
            {
                if (m_WideLayoutRegister == null)
                {
                    m_WideLayoutRegister = Load(WideLayoutPath, new ILayoutRegister[] { LayoutWideFourRegister.Instance, LayoutWideSixRegister.Instance,
                        LayoutWideNineRegister.Instance, Layout4X3Register.Instance, LayoutWideFifteenRegister.Instance });
                }
                return m_WideLayoutRegister;
            }
        }

        /// <summary>
        /// Returns a new list on each call, but the engines in it are the cached ones from each
        /// register.
        /// </summary>
        private static IList<LayoutEngine> LayoutsOf(List<ILayoutRegister> registers)
        {
            List<LayoutEngine> layouts = new List<LayoutEngine>();
            foreach (ILayoutRegister r in registers)
            {
                layouts.Add(r.GetLayout());
            }
            return layouts;
        }

        public static IList<LayoutEngine> NormalLayouts
        {
            // Each read calls GetLayout on every register, which creates any engine not yet built.
            get { return LayoutsOf(NormalLayoutRegister); }
        }

        public static IList<LayoutEngine> WideLayouts
        {
            get { return LayoutsOf(WideLayoutRegister); }
        }

        /// <summary>
        /// Always the same singleton, kept apart from the normal and wide lists.
        /// </summary>
        public static ILayoutRegister FullScreenLayoutRegister
        {
            get { return FullScreenLayoutOneRegister.Instance; }
        }

        /// <summary>
        /// 标识为 id 的布局(普通屏、宽屏、全屏), 没有时为 null. PatrolConfig 的轮巡组按它恢复保存的布局
        /// </summary>
        public static LayoutEngine GetLayoutByID(string id)
        {
            // The search order is normal, then wide, then full-screen; if two layouts share an ID,
            // the earlier one wins.
            List<ILayoutRegister> registers = new List<ILayoutRegister>(NormalLayoutRegister);
            registers.AddRange(WideLayoutRegister);
            registers.Add(FullScreenLayoutRegister);
            foreach (ILayoutRegister r in registers)
            {
                AbstractLayoutEngine layout = r.GetLayout();
                if (layout.ID == id) return layout;
            }
            return null;
        }

        /// <summary>
        /// 所有布局中最多的窗格数, 也就是视频管理器的窗格数
        /// </summary>
        public static int MaxVideoCount
        {
            get
            {
                // Starts at 1, so empty register lists still give one pane. The full-screen layout
                // is not counted. Example: layouts with counts 1, 4 and 9 give 9.
                int max = 1;
                foreach (ILayoutRegister r in NormalLayoutRegister)
                {
                    max = Math.Max(max, r.GetLayout().Count);
                }
                foreach (ILayoutRegister r in WideLayoutRegister)
                {
                    max = Math.Max(max, r.GetLayout().Count);
                }
                return max;
            }
        }
    }
}
