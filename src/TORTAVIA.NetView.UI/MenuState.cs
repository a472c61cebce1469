/*
 * Gives a view window a context menu built from an add-in tree path, with one state for normal
 * play and one for patrol. Run swaps the window's menu to this state's menu, and Flash refreshes
 * the status of the menu items.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 按播放状态为视图窗口建立右键菜单
    /// </summary>
    internal abstract class MenuState : AbstractState
    {
        /// <summary>
        /// 普通实时视频和文件回放的右键菜单
        /// </summary>
        internal const string ContextMenuPath = "/Zxvnms/Workbench/SixteenVideos/ViewPlay/ContextMenu";

        /// <summary>
        /// 巡回时的右键菜单
        /// </summary>
        internal const string PatrolContextMenuPath = "/Zxvnms/Workbench/SixteenVideos/ViewPlay/PatrolContextMenu";

        private readonly string m_MenuPath;

        private ContextMenuStrip m_Menu;

        /// <summary>
        /// The path is fixed per state; the subclasses differ only in the path they pass.
        /// </summary>
        protected MenuState(ViewPlay v, string MenuPath)
            : base(v)
        {
            m_MenuPath = MenuPath;
        }

        public override void Run()
        {
            // 本状态的菜单仍在使用(可能正打开)时不重建
            if (m_Menu != null && m_Owner.ContextMenuStrip == m_Menu) return;
            ContextMenuStrip old = m_Owner.ContextMenuStrip;
            // A fresh menu is built from the path each time this state replaces another state's
            // menu.
            m_Owner.ContextMenuStrip = m_Menu = MenuService.CreateContextMenu(m_Owner, m_MenuPath);
            if (old == null) return;
            // 打开着的旧菜单在它关闭(放开键盘)之后再销毁
            if (old.Visible) old.Closed += delegate { old.BeginInvoke(new MethodInvoker(old.Dispose)); };
            else old.Dispose();
        }

        public override void Flash()
        {
            if (m_Owner.ContextMenuStrip != null)
            {
                // Status is refreshed for whatever menu the window has now, even if another state
                // installed it.
                MenuService.UpdateStatus(m_Owner.ContextMenuStrip.Items);
            }
        }
    }

    /// <summary>
    /// 普通实时视频(以及文件回放)的菜单状态
    /// </summary>
    internal class RealPlayMenuState : MenuState
    {
        public RealPlayMenuState(ViewPlay v)
            : base(v, ContextMenuPath)
        {
        }
    }

    /// <summary>
    /// 巡回时的菜单状态
    /// </summary>
    internal class PatrolPlayMenuState : MenuState
    {
        public PatrolPlayMenuState(ViewPlay v)
            : base(v, PatrolContextMenuPath)
        {
        }
    }
}
