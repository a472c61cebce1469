/*
 * Hosts a grid of video panes, arranges them with a swappable layout engine, and routes playback,
 * patrols, paged browsing, drag and drop and keyboard shortcuts to the right pane. The constructor
 * creates every pane up front and puts each one in the queue manager's wait queue. From then on,
 * each pane's play and stop events move it between the play and wait queues. A strategy object
 * supplies the available layouts, picks free panes and can ask for the default pane order to be
 * restored. Switching to the full-screen layout remembers the previous layout so that
 * double-click, paging and restore can return to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 多画面视频管理器: 一组 <see cref="ControlViewPlay"/> 窗格, 按当前布局排列;
    /// 管理选中窗格、空闲窗格的选择策略、播放与等待队列、巡回、分页浏览、全屏、鼠标功能和快捷键.
    /// </summary>
    public class ViewPlayManager : UserControl, IContainerControl
    {
        /// <summary>
        /// 快捷键(KeyStoke 代码子)所在的插件树路径
        /// </summary>
        public const string KeyStokesPath = "/Zxvnms/Workbench/SixteenVideos/KeyStokes";

        #region 成员变量
        /// <summary>
        /// Panes in creation order, numbered from 1. This index order is what restoring the default
        /// order puts back into the child control list.
        /// </summary>
        private readonly List<ControlViewPlay> m_Items = new List<ControlViewPlay>();
        /// <summary>
        /// Every pane starts in the wait queue. Each pane's play and stop events then move it
        /// between the play and wait queues.
        /// </summary>
        private readonly QueueManager m_QueueManager = new QueueManager();
        private readonly PatrolManager m_PatrolManager;
        private readonly IStrategy m_StrategyManager;
        private readonly List<AbstractKeyStoke> m_KeyStokes = new List<AbstractKeyStoke>();
        /// <summary>
        /// Keyed by key code alone, so a held key runs its shortcut once and its release stops
        /// exactly that shortcut.
        /// </summary>
        private readonly Dictionary<Keys, AbstractKeyStoke> m_RunningKeyStokes = new Dictionary<Keys, AbstractKeyStoke>();
        private LayoutEngine m_CurrentLayout;
        /// <summary>
        /// The last layout that is not full screen. Used to leave full screen and to page through
        /// cameras.
        /// </summary>
        private AbstractLayoutEngine m_ExchangeLayout;
        private ControlViewPlay m_SelectedItem;
        private MouseFunction m_State = MouseFunction.Normal;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Zero means panes are arranged normally.
        /// </summary>
        private int m_UpdateCount;
        private List<CameraDevice> m_BrowseCameras;
        /// <summary>
        /// Zero-based page of the browse list. It is -1 before the first page is shown.
        /// </summary>
        private int m_BrowsePage;
        private string m_BrowseTitle = "";
        #endregion

        #region 事件
        /// <summary>
        /// 布局改变后
        /// </summary>
        public event EventHandler LayoutChanged;
        /// <summary>
        /// 选中窗格改变后
        /// </summary>
        public event EventHandler SelectedItemChanged;
        /// <summary>
        /// 分页浏览开始或结束后
        /// </summary>
        public event EventHandler BrowseChanged;
        /// <summary>
        /// 在窗格中框选了一块区域(sender 是播放窗口)
        /// </summary>
        public event EventHandler<NotifySelectRECTArgs> NotifySelectRECT;
        #endregion

        #region 构造方法
        public ViewPlayManager()
            : this(LayoutServices.MaxVideoCount)
        {
        }

        /// <summary>
        /// Panes must exist before the patrol manager and strategy are built from this control. The
        /// layout is assigned last because DefaultLayout reads the strategy.
        /// </summary>
        public ViewPlayManager(int VideoCount)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Black;
            AllowDrop = true;
            SuspendLayout();
            // At least one pane is always created, so m_Items[0] below is valid even for a count
            // of zero or less.
            for (int i = 1; i <= Math.Max(1, VideoCount); i++)
            {
                ControlViewPlay cvp = new ControlViewPlay(i);
                cvp.AfterPlayAction += new EventHandler(m_QueueManager.EntryPlayQueue);
                cvp.AfterStopAction += new EventHandler(m_QueueManager.EntryWaitQueue);
                cvp.NotifySelectRECT += new EventHandler<NotifySelectRECTArgs>(cvp_NotifySelectRECT);
                m_Items.Add(cvp);
                Controls.Add(cvp);
                m_QueueManager.WaitQueue.Add(cvp);
            }
            m_SelectedItem = m_Items[0];
            // Layout is deferred until CurrentLayout is assigned at the end of the constructor.
            ResumeLayout(false);

            m_PatrolManager = new PatrolManager(this);
            m_StrategyManager = new Strategy(this);
            m_StrategyManager.RestoreDefaultOrder += new EventHandler(StrategyManager_RestoreDefaultOrder);
            LoadKeyStokes();
            InitializePlayers();
            CurrentLayout = DefaultLayout;
        }

        /// <summary>
        /// 用当前登录的服务器和用户初始化所有窗格
        /// </summary>
        private void InitializePlayers()
        {
            ModuleContext context = ModuleManager.Instance.Context;
            // Without a logged-in context and user, the panes are left uninitialized.
            if (context == null || context.User == null) return;
            foreach (ControlViewPlay cvp in m_Items)
            {
                cvp.Initialize(context.IP, context.Port, context.User.ID);
            }
        }

        private void LoadKeyStokes()
        {
            try
            {
                // Errors while building shortcuts from the add-in tree are only logged. An empty
                // result then falls back to the built-in set below.
                foreach (AbstractKeyStoke k in AddInTree.BuildItems<AbstractKeyStoke>(KeyStokesPath, this, false))
                {
                    m_KeyStokes.Add(k);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            if (m_KeyStokes.Count == 0)
            {
                // Built-in shortcuts are used whenever the tree yielded none, whether because it
                // failed or because it defines nothing.
                m_KeyStokes.AddRange(new AbstractKeyStoke[] { new PanUp(), new PanDown(), new PanLeft(), new PanRight(),
                    new PanAuto(), new PanFocusIn(), new PanFocusOut(), new PanZoomIn(), new PanZoomOut(), new PanIRISEnLarge(),
                    new PanIRISShring(), new NextViewPlay(), new UpViewPlay(), new DownViewPlay(), new LeftViewPlay(), new RightViewPlay(),
                    new NextLayoutKey(), new PreviewLayoutKey(), new ReStoreCurrentLayout(), new ReStoreVideoOrder(), new NextPageKey(),
                    new LastPageKey(), new SavePicture(), new SaveRecord() });
            }
            foreach (AbstractKeyStoke k in m_KeyStokes)
            {
                // Every shortcut, whether from the tree or built in, is bound to this manager
                // before it can run.
                k.Owner = this;
            }
        }

        /// <summary>
        /// 默认布局: 第一个不少于四个窗格的布局
        /// </summary>
        private LayoutEngine DefaultLayout
        {
            get
            {
                // For example, registered layouts of 1, 4 and 9 panes give the 4-pane layout. If
                // every layout has fewer than four panes, the first one is used. With no layouts
                // the result is null, which the CurrentLayout setter ignores.
                IList<ILayoutRegister> registers = m_StrategyManager.LayoutRegister;
                foreach (ILayoutRegister r in registers)
                {
                    if (r.GetLayout().Count >= 4) return r.GetLayout();
                }
                return registers.Count > 0 ? registers[0].GetLayout() : null;
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 所有窗格
        /// </summary>
        public IList<ControlViewPlay> Items
        {
            // Read-only wrapper, so callers cannot add or remove panes.
            get { return m_Items.AsReadOnly(); }
        }

        /// <summary>
        /// 播放与等待队列
        /// </summary>
        public QueueManager QueueManager
        {
            get { return m_QueueManager; }
        }

        /// <summary>
        /// 布局与空闲窗格的策略
        /// </summary>
        public IStrategy StrategyManager
        {
            get { return m_StrategyManager; }
        }

        /// <summary>
        /// 选中的窗格
        /// </summary>
        public Control SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                ControlViewPlay cvp = value as ControlViewPlay;
                // Non-panes, panes of another manager and the pane already selected are ignored,
                // and no event is raised.
                if (cvp == null || cvp == m_SelectedItem || !m_Items.Contains(cvp)) return;
                ControlViewPlay old = m_SelectedItem;
                m_SelectedItem = cvp;
                // Both the old and the new pane are invalidated so each repaints.
                old.Invalidate();
                cvp.Invalidate();
                if (SelectedItemChanged != null) SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        Control IContainerControl.ActiveControl
        {
            get { return m_SelectedItem; }
            set { SelectedItem = value; }
        }

        bool IContainerControl.ActivateControl(Control active)
        {
            SelectedItem = active;
            // True only when the control was accepted, that is, when it is one of this manager's
            // panes.
            return m_SelectedItem == active;
        }

        /// <summary>
        /// 当前布局
        /// </summary>
        public LayoutEngine CurrentLayout
        {
            get { return m_CurrentLayout; }
            set
            {
                // Null or an unchanged layout is ignored, so LayoutChanged fires only on a real
                // change.
                if (value == null || value == m_CurrentLayout) return;
                AbstractLayoutEngine layout = value as AbstractLayoutEngine;
                m_CurrentLayout = value;
                if (layout != null)
                {
                    layout.Owner = this;
                    // The layout is initialized for this container before PerformLayout asks it to
                    // arrange the panes.
                    layout.InitLayout(this, BoundsSpecified.None);
                    // The full-screen layout is never stored here, so ExchangeLayout keeps the
                    // layout to return to.
                    if (!(layout is FullScreenLayoutOne)) m_ExchangeLayout = layout;
                }
                PerformLayout();
                if (LayoutChanged != null) LayoutChanged(this, EventArgs.Empty);
            }
        }

        public override LayoutEngine LayoutEngine
        {
            // Falls back to the standard engine until a layout has been assigned.
            get { return m_CurrentLayout ?? base.LayoutEngine; }
        }

        /// <summary>
        /// 全屏前的布局
        /// </summary>
        public AbstractLayoutEngine ExchangeLayout
        {
            get { return m_ExchangeLayout; }
        }

        /// <summary>
        /// 全屏布局
        /// </summary>
        public AbstractLayoutEngine FullScreenLayout
        {
            get { return m_StrategyManager.FullScreenLayoutRegister.GetLayout(); }
        }

        /// <summary>
        /// 是否排列窗格(BeginUpdate 与 EndUpdate 之间不排列)
        /// </summary>
        public bool IsRaiseEvents
        {
            get { return m_UpdateCount == 0; }
        }

        /// <summary>
        /// 鼠标左键的功能, 作用于所有窗格
        /// </summary>
        public MouseFunction State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                foreach (ControlViewPlay cvp in m_Items)
                {
                    cvp.MouseFunctionState = value;
                }
            }
        }

        /// <summary>
        /// 是否在分页浏览
        /// </summary>
        public bool IsBrowse
        {
            get { return m_BrowseCameras != null; }
        }

        /// <summary>
        /// 是否在翻页(分页浏览)
        /// </summary>
        public bool IsFliping
        {
            get { return IsBrowse; }
        }

        /// <summary>
        /// 分页浏览的标题
        /// </summary>
        public string BrowseTitle
        {
            get { return m_BrowseTitle; }
        }
        #endregion

        #region 更新与布局
        public void BeginUpdate()
        {
            m_UpdateCount++;
        }

        public void EndUpdate()
        {
            // An unmatched EndUpdate cannot push the count below zero. Layout runs only when the
            // outermost update ends.
            if (m_UpdateCount > 0) m_UpdateCount--;
            if (m_UpdateCount == 0) PerformLayout();
        }

        /// <summary>
        /// 按当前布局的窗格次序重排, 用于拖放交换之后
        /// </summary>
        private void ApplyLayoutOrder()
        {
            AbstractLayoutEngine layout = m_CurrentLayout as AbstractLayoutEngine;
            if (layout == null) return;
            // Child indices are rewritten to follow the layout's pane list, for example after two
            // panes were swapped by dragging.
            IList<Control> order = layout.Controls;
            for (int i = 0; i < order.Count; i++)
            {
                Controls.SetChildIndex(order[i], i);
            }
            layout.InitLayout(this, BoundsSpecified.None);
            PerformLayout();
        }

        void StrategyManager_RestoreDefaultOrder(object sender, EventArgs e)
        {
            SuspendLayout();
            // Puts panes back in creation order, then reinitializes the layout so it picks up that
            // order.
            for (int i = 0; i < m_Items.Count; i++)
            {
                Controls.SetChildIndex(m_Items[i], i);
            }
            ResumeLayout(false);
            AbstractLayoutEngine layout = m_CurrentLayout as AbstractLayoutEngine;
            if (layout != null) layout.InitLayout(this, BoundsSpecified.None);
            PerformLayout();
        }

        /// <summary>
        /// 窗格双击: 全屏显示该窗格, 已全屏时恢复原布局
        /// </summary>
        internal void ToggleFullScreen(ControlViewPlay cvp)
        {
            // Already full screen: return to the remembered layout. If none was remembered, the
            // setter ignores null and nothing changes.
            if (m_CurrentLayout is FullScreenLayoutOne)
            {
                CurrentLayout = m_ExchangeLayout;
            }
            else
            {
                FullScreenLayoutOne full = FullScreenLayout as FullScreenLayoutOne;
                if (full == null) return;
                full.Owner = this;
                // FullControl and the selection are set before the layout is assigned, so its
                // initialization sees the chosen pane.
                full.FullControl = cvp;
                SelectedItem = cvp;
                CurrentLayout = full;
            }
        }

        /// <summary>
        /// 放到窗格上的文本: 另一个窗格的句柄时交换两个窗格, 摄像机 ID 时在该窗格播放
        /// </summary>
        internal void DropOn(ControlViewPlay target, string text)
        {
            long handle;
            // Numeric text is first tried as the handle of a pane. A number that matches no pane
            // falls through to the camera lookup.
            if (long.TryParse(text, out handle))
            {
                foreach (ControlViewPlay source in m_Items)
                {
                    if (source.IsHandleCreated && source.Handle.ToInt64() == handle)
                    {
                        if (source != target)
                        {
                            // The swap is expressed as the text "sourceHandle;targetHandle" and
                            // sent through OnDragDrop. The children are then reordered to match
                            // the layout.
                            DataObject data = new DataObject(DataFormats.Text, source.Handle.ToInt64() + ";" + target.Handle.ToInt64());
                            OnDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
                            ApplyLayoutOrder();
                        }
                        // Dropping a pane onto itself does nothing.
                        return;
                    }
                }
            }
            // Text that is not a pane handle is looked up as a camera. Anything that is not a
            // camera is ignored.
            CameraDevice camera = ModuleManagerHelper.SingleOf(text) as CameraDevice;
            if (camera != null)
            {
                SelectedItem = target;
                target.PlayVideo(camera);
            }
        }

        void cvp_NotifySelectRECT(object sender, NotifySelectRECTArgs e)
        {
            // Re-raised with the pane as sender rather than this manager.
            if (NotifySelectRECT != null) NotifySelectRECT(sender, e);
        }
        #endregion

        #region 快捷键
        /// <summary>
        /// 按下时运行与按键组合相同的快捷键, 松开时停止它
        /// </summary>
        internal void RunKeyStoke(KeyEventArgs e, bool down)
        {
            AbstractKeyStoke keyStoke;
            if (down)
            {
                // Auto-repeat of a held key does not start the shortcut again.
                if (m_RunningKeyStokes.ContainsKey(e.KeyCode)) return;
                // Combination text such as "TrueFalseUp" for Ctrl+Up, built from the two flags'
                // "True"/"False" text followed by the key name.
                string keys = e.Control.ToString() + e.Shift.ToString() + e.KeyCode.ToString();
                foreach (AbstractKeyStoke k in m_KeyStokes)
                {
                    if (k.KeyCollection == keys)
                    {
                        // Recorded before Run, so even when Run throws, releasing the key still
                        // calls Stop.
                        m_RunningKeyStokes[e.KeyCode] = k;
                        try
                        {
                            k.Run();
                        }
                        catch (Exception ex)
                        {
                            LoggingService.Error(ex);
                        }
                        // Only the first shortcut with a matching combination runs.
                        break;
                    }
                }
            }
            else if (m_RunningKeyStokes.TryGetValue(e.KeyCode, out keyStoke))
            {
                // Removed before Stop, so a failing Stop cannot leave the key marked as running.
                m_RunningKeyStokes.Remove(e.KeyCode);
                try
                {
                    keyStoke.Stop();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }
        #endregion

        #region 播放
        /// <summary>
        /// 在空闲窗格(由策略选出)中播放摄像机
        /// </summary>
        public bool PlayCamera(CameraDevice Camera)
        {
            if (Camera == null) return false;
            // When the strategy finds no free pane, nothing is selected and false is returned.
            ControlViewPlay cvp = m_StrategyManager.GetFreeViewPlay() as ControlViewPlay;
            if (cvp == null) return false;
            SelectedItem = cvp;
            return cvp.PlayVideo(Camera);
        }

        /// <summary>
        /// 在空闲窗格中按时间段回放录像
        /// </summary>
        public bool PlayWithTime(VideoFileTimeslice File)
        {
            if (File == null) return false;
            ControlViewPlay cvp = m_StrategyManager.GetFreeViewPlay() as ControlViewPlay;
            // With no free pane, the selected pane is reused, so replay always gets a pane.
            if (cvp == null) cvp = m_SelectedItem;
            SelectedItem = cvp;
            return cvp.PlayWithTime(File);
        }

        /// <summary>
        /// 停止所有窗格(包括巡回和分页浏览)
        /// </summary>
        public void StopAllPlay()
        {
            // Browsing and patrols are stopped first, so they do not restart playback in panes
            // stopped below.
            StopBrowse();
            m_PatrolManager.StopAll();
            // Patrols that are now stopped are dropped from the manager's list.
            m_PatrolManager.RemoveStopped();
            foreach (ControlViewPlay cvp in m_Items)
            {
                if (cvp.IsPlaying)
                {
                    cvp.Stop();
                }
            }
        }

        /// <summary>
        /// 在巡回所指的窗格上开始巡回. 这些窗格已在别的巡回中时抛出 <see cref="PatrolException"/>
        /// </summary>
        public bool PlayPatrol(IPatrol Patrol)
        {
            if (Patrol == null) return false;
            // Stopped patrols are pruned first, so they cannot cause a false conflict.
            m_PatrolManager.RemoveStopped();
            IntervalPatrol interval = Patrol as IntervalPatrol;
            if (interval != null)
            {
                foreach (IPatrol other in m_PatrolManager.Patrolors)
                {
                    IntervalPatrol o = other as IntervalPatrol;
                    // Only other interval patrols that are still running are compared.
                    if (o == null || o == interval || !o.IsPatroling) continue;
                    foreach (int no in interval.VideoNOList)
                    {
                        if (o.VideoNOList.Contains(no))
                        {
                            // For example, windows {2,3} against a running patrol on {3,5} throw
                            // here, before the new patrol is added.
                            throw new PatrolException(interval, ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.WindowInPatrol"));
                        }
                    }
                }
            }
            m_PatrolManager.Add(Patrol);
            Patrol.Owner = this;
            // A patrol that is already running counts as success and is not started again.
            return Patrol.IsPatroling || Patrol.StartPatrol();
        }

        /// <summary>
        /// 正在运行的巡回
        /// </summary>
        public IList<IPatrol> Patrolors
        {
            get { return m_PatrolManager.Patrolors; }
        }
        #endregion

        #region 分页浏览
        /// <summary>
        /// 分页浏览一组摄像机, 每页为当前布局的窗格数
        /// </summary>
        public void StartBrowse(IList<CameraDevice> Cameras, string Title)
        {
            if (Cameras == null || Cameras.Count == 0) return;
            // Copied, so later changes to the caller's list do not affect paging.
            m_BrowseCameras = new List<CameraDevice>(Cameras);
            m_BrowseTitle = Title ?? "";
            // Starting at -1 makes the PlayNextPage call below show page 0.
            m_BrowsePage = -1;
            if (BrowseChanged != null) BrowseChanged(this, EventArgs.Empty);
            PlayNextPage();
        }

        /// <summary>
        /// 结束分页浏览
        /// </summary>
        public void StopBrowse()
        {
            if (m_BrowseCameras == null) return;
            m_BrowseCameras = null;
            m_BrowseTitle = "";
            if (BrowseChanged != null) BrowseChanged(this, EventArgs.Empty);
        }

        public void PlayNextPage()
        {
            PlayPage(m_BrowsePage + 1);
        }

        public void PlayLastPage()
        {
            PlayPage(m_BrowsePage - 1);
        }

        private void PlayPage(int page)
        {
            if (m_BrowseCameras == null) return;
            // Paging leaves full screen first, so a page fills every pane of the remembered
            // layout.
            if (m_CurrentLayout is FullScreenLayoutOne) CurrentLayout = m_ExchangeLayout;
            AbstractLayoutEngine layout = m_CurrentLayout as AbstractLayoutEngine;
            if (layout == null) return;
            int size = Math.Max(1, layout.Count);
            // Example: 10 cameras and a 4-pane layout give 3 pages. Page -1 becomes ((-1 % 3) + 3)
            // % 3 = 2, the last page, and page 3 wraps to 0.
            int pages = (m_BrowseCameras.Count + size - 1) / size;
            m_BrowsePage = ((page % pages) + pages) % pages;
            IList<Control> windows = layout.Controls;
            for (int i = 0; i < windows.Count; i++)
            {
                ControlViewPlay cvp = windows[i] as ControlViewPlay;
                // Panes in a patrol keep their own video. Their slot's camera is skipped, not
                // shifted to the next pane.
                if (cvp == null || cvp.IsPatroling) continue;
                // On page 2 with 4 panes, panes take cameras 8 to 11. Cameras 8 and 9 play, and
                // the last two panes stop if they are playing.
                int index = m_BrowsePage * size + i;
                if (index < m_BrowseCameras.Count)
                {
                    cvp.PlayVideo(m_BrowseCameras[index]);
                }
                else if (cvp.IsPlaying)
                {
                    cvp.Stop();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Browsing and patrols are stopped before the controls are released. Any
                    // failure is only logged, so base disposal still runs.
                    StopBrowse();
                    m_PatrolManager.StopAll();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
            base.Dispose(disposing);
        }
    }
}
