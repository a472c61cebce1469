/*
 * A workbench view that puts the patrol group tree beside the patrol group list, both working on
 * one PatrolManager, so a change made in one control is made to the same groups seen in the other.
 * A static Instance points at the view built most recently and is cleared only when that view is
 * disposed. The command opens the view, or brings an open view to the front, so normally only one
 * exists.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.AddIn;

namespace PatrolConfig
{
    /// <summary>
    /// 轮巡配置视图：左边是轮巡组树，右边是轮巡组列表，两者共用一个 PatrolManager。
    /// 轮巡组保存在当前用户配置目录的 PatrolConfig.xml 中。
    /// </summary>
    [LogoutClosed]
    public class PatrolViewContent : AbstractViewContent
    {
        private static PatrolViewContent m_Instance;
        private PatrolManager m_PatrolManager;
        private SplitContainer m_Split = new SplitContainer();
        private TreeViewControl m_TreeView;
        private ListViewPatrolGroupControl m_ListView;

        public PatrolViewContent()
        {
            // One manager is passed to both controls, so they share the same groups.
            m_PatrolManager = new PatrolManager();
            m_TreeView = new TreeViewControl(m_PatrolManager);
            m_TreeView.Dock = DockStyle.Fill;
            m_ListView = new ListViewPatrolGroupControl(m_PatrolManager);
            m_ListView.Dock = DockStyle.Fill;
            // The list is filled once here, when the view is built.
            m_ListView.RefreshList();
            m_ListView.EnterPatrolGroup += new EventHandler<EnterPatrolGroupEventArgs>(m_ListView_EnterPatrolGroup);
            m_Split.Dock = DockStyle.Fill;
            m_Split.Panel1.Controls.Add(m_TreeView);
            m_Split.Panel2.Controls.Add(m_ListView);
            m_Split.SplitterDistance = 250;
            InitText();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
            // Instance is set last, after the view is fully built.
            m_Instance = this;
        }

        /// <summary>
        /// 最近打开的轮巡配置视图
        /// </summary>
        public static PatrolViewContent Instance
        {
            get { return m_Instance; }
        }

        public PatrolManager PatrolManager
        {
            get { return m_PatrolManager; }
        }

        private void InitText()
        {
            TitleName = ResourceService.GetString("XML.MainMenu.VideoPatrol");
        }

        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        void m_ListView_EnterPatrolGroup(object sender, EnterPatrolGroupEventArgs e)
        {
            // Double-clicking a group in the list opens its property form through the list view.
            m_ListView.ShowPatrolPropertyForm(e.PatrolGroup);
        }

        public override Control Control
        {
            get { return m_Split; }
        }

        public override void Dispose()
        {
            // Unsubscribes from the static event, which would otherwise keep a disposed view
            // reachable. A new delegate with the same target and method removes the earlier
            // subscription.
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            // Clears Instance only when it points here, so disposing an older view keeps the newer
            // one.
            if (m_Instance == this)
            {
                m_Instance = null;
            }
            m_ListView.Dispose();
            m_TreeView.Dispose();
            m_Split.Dispose();
            base.Dispose();
        }
    }

    /// <summary>
    /// 打开轮巡配置视图；已打开时切换到它
    /// </summary>
    public class ShowPatrolConfigCommand : CatchedExceptionCommand
    {
        protected override void InternalRun()
        {
            // Brings the first open patrol view to the front instead of opening a second one.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is PatrolViewContent)
                {
                    content.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new PatrolViewContent());
        }
    }
}
