/*
 * Builds a tabbed browser: toolbars created from the add-in tree path ToolBarsPath are docked at
 * the top, and every codon under ViewContentPath that builds an IExplorerViewContent becomes one
 * tab page. Each tab page's Tag holds its view, which is how SelectedViewContent and ShowView map
 * tabs back to views. The browser re-raises each view's ItemSelected and ItemDoAction events with
 * the view as sender. A selection or a tab switch also refreshes toolbar state through
 * ToolbarService. The browser owns the views it added: Dispose unhooks and disposes every one of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;

namespace SixteenVideo
{
    /// <summary>
    /// 浏览器: 上方是 ToolBarsPath 下的工具条(所有者是浏览器本身), 下面是 ViewContentPath 下的各个浏览视图, 每个一页.
    /// 转发视图的选中和动作事件.
    /// </summary>
    public class Explorer : UserControl, IExplorer
    {
        private readonly TabControl m_Tabs = new TabControl();
        /// <summary>
        /// Views in the order they were added; ShowView checks this list to avoid duplicates, and
        /// Dispose walks it.
        /// </summary>
        private readonly List<IExplorerViewContent> m_ViewContents = new List<IExplorerViewContent>();
        private readonly List<ToolStrip> m_ToolBars = new List<ToolStrip>();

        /// <summary>
        /// 工具条的插件树路径
        /// </summary>
        protected virtual string ToolBarsPath
        {
            get { return "/Zxvnms/Workbench/SixteenVideos/Explorer/ToolBars"; }
        }

        /// <summary>
        /// 浏览视图的插件树路径
        /// </summary>
        protected virtual string ViewContentPath
        {
            get { return "/Zxvnms/Workbench/SixteenVideos/Explorer/ViewContent"; }
        }

        public event EventHandler<IDNameEventArgs> ItemSelected;
        public event EventHandler<IDNameEventArgs> ItemDoAction;

        public Explorer()
        {
            SuspendLayout();
            m_Tabs.Dock = DockStyle.Fill;
            m_Tabs.Alignment = TabAlignment.Bottom;
            // Toolbar item states can depend on the selected view, so switching tabs re-evaluates
            // them.
            m_Tabs.SelectedIndexChanged += delegate { UpdateToolBars(); };
            // The Fill tab control is added before the Top toolbars so the toolbars take the upper
            // edge and the tabs fill the rest.
            Controls.Add(m_Tabs);
            // If toolbar creation fails, the error is logged and the browser is still built, with
            // no toolbars.
            try
            {
                foreach (ToolStrip toolStrip in ToolbarService.CreateToolbars(this, ToolBarsPath))
                {
                    toolStrip.Dock = DockStyle.Top;
                    m_ToolBars.Add(toolStrip);
                    Controls.Add(toolStrip);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            // Each codon is built in its own try, so a failing item only loses its own tab; items
            // that build to something other than IExplorerViewContent are ignored.
            foreach (Codon codon in AddInTree.GetTreeNode(ViewContentPath).Codons)
            {
                try
                {
                    IExplorerViewContent content = codon.BuildItem(this, null) as IExplorerViewContent;
                    if (content != null) ShowView(content);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
            // ShowView selects each tab as it is added, which leaves the last one selected; this
            // makes the first tab the initial page.
            if (m_Tabs.TabCount > 0) m_Tabs.SelectedIndex = 0;
            ResumeLayout(false);
        }

        #region IExplorer 成员
        public IExplorerViewContent SelectedViewContent
        {
            // Null when there are no tabs or the selected tab's Tag is not a view.
            get { return m_Tabs.SelectedTab == null ? null : m_Tabs.SelectedTab.Tag as IExplorerViewContent; }
        }

        /// <summary>
        /// Null is ignored. The tab is created and the events hooked only if the list does not
        /// already contain the view, so a repeated call neither duplicates the tab nor subscribes
        /// twice; in both cases the view's tab is then selected.
        /// </summary>
        public void ShowView(IExplorerViewContent content)
        {
            if (content == null) return;
            if (!m_ViewContents.Contains(content))
            {
                m_ViewContents.Add(content);
                TabPage page = new TabPage(content.TitleName);
                page.Tag = content;
                // A view without a control still gets an empty tab page.
                if (content.Control != null)
                {
                    content.Control.Dock = DockStyle.Fill;
                    page.Controls.Add(content.Control);
                }
                m_Tabs.TabPages.Add(page);
                content.ItemSelected += new EventHandler<IDNameEventArgs>(content_ItemSelected);
                content.ItemDoAction += new EventHandler<IDNameEventArgs>(content_ItemDoAction);
            }
            // Finds the view's tab by reference comparison of Tag, not by list index.
            foreach (TabPage page in m_Tabs.TabPages)
            {
                if (page.Tag == content) m_Tabs.SelectedTab = page;
            }
        }

        public List<IExplorerViewContent> ViewContentCollection
        {
            // Returns a copy, so callers can't add or remove views without going through ShowView.
            get { return new List<IExplorerViewContent>(m_ViewContents); }
        }
        #endregion

        /// <summary>
        /// 按条件刷新工具条上各项的状态
        /// </summary>
        public void UpdateToolBars()
        {
            foreach (ToolStrip toolStrip in m_ToolBars)
            {
                ToolbarService.UpdateToolbar(toolStrip);
            }
        }

        /// <summary>
        /// Toolbar states are refreshed before the browser's own subscribers hear of the selection.
        /// </summary>
        void content_ItemSelected(object sender, IDNameEventArgs e)
        {
            UpdateToolBars();
            if (ItemSelected != null) ItemSelected(sender, e);
        }

        void content_ItemDoAction(object sender, IDNameEventArgs e)
        {
            if (ItemDoAction != null) ItemDoAction(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IExplorerViewContent content in m_ViewContents)
                {
                    // Each view is handled in its own try so that one failing Dispose doesn't stop
                    // the rest; the list is cleared afterwards.
                    try
                    {
                        // Removing a newly created delegate works because delegate removal matches
                        // on target and method.
                        content.ItemSelected -= new EventHandler<IDNameEventArgs>(content_ItemSelected);
                        content.ItemDoAction -= new EventHandler<IDNameEventArgs>(content_ItemDoAction);
                        content.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
                m_ViewContents.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
