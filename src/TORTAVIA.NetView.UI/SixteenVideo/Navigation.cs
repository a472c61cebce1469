/*
 * Hosts navigation sub-views in a NavigateBar: each codon under ViewContentPath that builds an
 * INavigationViewContent becomes a bar button that shows that view's control. The button's Tag
 * points to the view, and the view keeps the button in its NavigateBarButton property, so each
 * side can find the other. SelectItem and StopItem are broadcast to all sub-views, and their
 * ItemDoAction and ItemStopAction events are re-raised here with the original sender. Sub-views
 * are disposed together with this control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using MT.WindowsUI.NavigationPane;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.UI;

namespace SixteenVideo
{
    /// <summary>
    /// 导航视图: ViewContentPath 下的各个导航子视图, 每个对应导航条上的一个按钮. 转发子视图的动作和停止事件.
    /// </summary>
    public class Navigation : UserControl
    {
        private readonly NavigateBar m_NavigateBar = new NavigateBar();
        private readonly List<INavigationViewContent> m_ViewContents = new List<INavigationViewContent>();

        /// <summary>
        /// 导航子视图的插件树路径
        /// </summary>
        protected virtual string ViewContentPath
        {
            get { return "/Zxvnms/Workbench/SixteenVideos/Navigation/ViewContent"; }
        }

        public event EventHandler<IDNameEventArgs> ItemDoAction;
        public event EventHandler<IDNameEventArgs> ItemStopAction;

        public Navigation()
        {
            m_NavigateBar.Dock = DockStyle.Fill;
            Controls.Add(m_NavigateBar);
            // Per-codon try: a failing sub-view is logged and skipped; items that build to other
            // types are ignored.
            foreach (Codon codon in AddInTree.GetTreeNode(ViewContentPath).Codons)
            {
                try
                {
                    INavigationViewContent content = codon.BuildItem(this, null) as INavigationViewContent;
                    if (content != null) AddViewContent(content);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        /// <summary>
        /// No duplicate check is made here: each call adds another button and subscribes again.
        /// </summary>
        private void AddViewContent(INavigationViewContent content)
        {
            NavigateBarButton button = new NavigateBarButton(content.TitleName, content.Control);
            button.Tag = content;
            content.NavigateBarButton = button;
            content.ItemDoAction += new EventHandler<IDNameEventArgs>(content_ItemDoAction);
            content.ItemStopAction += new EventHandler<IDNameEventArgs>(content_ItemStopAction);
            m_ViewContents.Add(content);
            m_NavigateBar.AddButton(button);
        }

        /// <summary>
        /// 导航子视图
        /// </summary>
        public IList<INavigationViewContent> ViewContents
        {
            // Read-only wrapper over the live list: later additions show through, but callers
            // can't modify it.
            get { return m_ViewContents.AsReadOnly(); }
        }

        /// <summary>
        /// 当前显示的导航子视图
        /// </summary>
        public INavigationViewContent SelectedViewContent
        {
            // Null when no button is selected.
            get { return m_NavigateBar.SelectedButton == null ? null : m_NavigateBar.SelectedButton.Tag as INavigationViewContent; }
        }

        /// <summary>
        /// 把选中的项目(ITreeNode 的 Tag)交给各个子视图
        /// </summary>
        public void SelectItem(IList<object> items)
        {
            // Every sub-view receives the same list, whether or not it is the one being shown.
            foreach (INavigationViewContent content in m_ViewContents)
            {
                content.SelectItem(items);
            }
        }

        /// <summary>
        /// 让各个子视图停止这一项
        /// </summary>
        public void StopItem(object item)
        {
            foreach (INavigationViewContent content in m_ViewContents)
            {
                content.StopItem(item);
            }
        }

        void content_ItemDoAction(object sender, IDNameEventArgs e)
        {
            if (ItemDoAction != null) ItemDoAction(sender, e);
        }

        void content_ItemStopAction(object sender, IDNameEventArgs e)
        {
            if (ItemStopAction != null) ItemStopAction(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (INavigationViewContent content in m_ViewContents)
                {
                    // Each view is disposed in its own try, so a failure is logged and the
                    // remaining views are still disposed.
                    try
                    {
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
