/*
 * A WinForms user control that lists the patrol groups held by a PatrolManager in a details list
 * view and lets the host add, edit, remove, start and stop them. The constructor subscribes to the
 * manager's loaded, added, removed, started and stopped events, so the rows follow the manager's
 * state rather than being edited directly. Each row keeps its PatrolGroup in Tag, and every lookup
 * walks the rows comparing Tag with the group. Row Text is the 1-based position and sub items 1 to
 * 4 hold name, interval, 1-based window numbers and camera count. Selecting a row records the
 * group, exposes it through SelectedPatrolGroup and raises SelectedChanged. Toolbar states are
 * recomputed after selection and patrol changes, and also every 500 ms.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;
using ICSharpCode.Core;

namespace PatrolConfig
{
    public partial class ListViewPatrolGroupControl : UserControl, IPatrolGroupExplorer, IDisposable
    {
        /// <summary>
        /// Add-in tree path that MenuService reads in the constructor to build the context menu;
        /// ToolbarPath below plays the same role for the toolbars.
        /// </summary>
        private string MenuPath = "/Zxvnms/Workbench/SixteenVideos/Extention/PatrolConfig/PatrolGroupExplorer/ContextMenu";
        private string ToolbarPath = "/Zxvnms/Workbench/SixteenVideos/Extention/PatrolConfig/PatrolGroupExplorer/ToolBars";

        /// <summary>
        /// Group of the most recently selected row. Only listView1_SelectedIndexChanged writes it,
        /// so it keeps its value when the selection is cleared or the row is removed.
        /// </summary>
        private PatrolGroup m_PatrolGroup;
        public PatrolManager PatrolManagerHelper;

        /// <summary>
        /// System.Windows.Forms is the imported timer namespace, so Tick runs on the UI thread and
        /// may touch the toolbars directly.
        /// </summary>
        Timer t = new Timer();

        /// <summary>
        /// InitializeComponent must run before InitLanguage and InitializeIcon, because both write
        /// to designer-created fields.
        /// </summary>
        public ListViewPatrolGroupControl(PatrolManager PatrolManager)
        {           
            InitializeComponent();

            InitLanguage();

            // Static event. Both Dispose overloads detach this handler; otherwise the service
            // would keep a reference to this control.
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);

            //设定小图标
            InitializeIcon();

            PatrolManagerHelper = PatrolManager;
            PatrolManagerHelper.StartedPatrol += new EventHandler(PatrolManagerHelper_StartedPatrol);
            PatrolManagerHelper.StoppedPatrol += new EventHandler(PatrolManagerHelper_StoppedPatrol);
            PatrolManagerHelper.Loaded += new EventHandler(PatrolManagerHelper_Loaded);
            PatrolManagerHelper.AddedPatrolGroup += new EventHandler<EditPatrolGroupArgs>(PatrolManagerHelper_AddedPatrolGroup);
            PatrolManagerHelper.RemovedPatrolGroup += new EventHandler<EditPatrolGroupArgs>(PatrolManagerHelper_RemovedPatrolGroup);


            // The same strip serves as the list's ContextMenuStrip, so right-clicking a row shows
            // the add-in menu.
            ContextMenu = MenuService.CreateContextMenu(this, MenuPath);
            listView1.ContextMenuStrip = ContextMenu;
            // CreateToolBars also docks each strip at the top of this control.
            Toolbars = CreateToolBars(ToolbarPath);

            // Twice a second, every toolbar is re-evaluated and repainted, in addition to the
            // event-driven RefreshToolbars calls.
            t.Interval = 500;
            t.Tick += new EventHandler(t_Tick);
            t.Enabled = true;

        }

        void t_Tick(object sender, EventArgs e)
        {
            // Errors are logged rather than rethrown, because an exception escaping a Tick handler
            // would reach the message loop on every tick.
            try
            {
                foreach (ToolStrip tools in Toolbars)
                {
                    ToolbarService.UpdateToolbar(tools);
                    tools.Refresh();
                }

            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// The order of the Add calls fixes the image indexes: 0 means idle and 1 means patrolling.
        /// RefreshList, StartedPatrol and StoppedPatrol set ImageIndex using these two values.
        /// </summary>
        private void InitializeIcon()
        {
            imageList1.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.Patrol"));
            imageList1.Images.Add(ResourceService.GetBitmap("TORTAVIA.NetView.Patrol.PatrolPlay"));
            listView1.SmallImageList = imageList1;
        }

        void PatrolManagerHelper_Loaded(object sender, EventArgs e)
        {
            // A load replaces the whole list instead of patching rows.
            RefreshList();
        }

        /// <summary>
        /// 移除巡检队列时，要更新列表的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PatrolManagerHelper_RemovedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {
            // Only the first row whose Tag equals the removed group is dropped. The break leaves
            // the loop right after Remove, so enumeration does not continue over the changed
            // collection.
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Tag is PatrolGroup)
                {
                    if (item.Tag as PatrolGroup == e.PatrolGroup)
                    {
                        item.Remove();
                        break;
                    }
                }
            }
            // Selecting row 0 raises SelectedIndexChanged, which updates m_PatrolGroup and the
            // toolbars. If the list is now empty, nothing is selected and m_PatrolGroup keeps its
            // old value.
            if (listView1.Items.Count > 0)
            {
                listView1.Items[0].Selected = true;
            }

        }

        /// <summary>
        /// 加入巡检队列时，要更新列表的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PatrolManagerHelper_AddedPatrolGroup(object sender, EditPatrolGroupArgs e)
        {

            PatrolGroup patrolgroup = e.PatrolGroup;
            // Later property changes on this group rewrite its row through item_PropertyChanged.
            patrolgroup.PropertyChanged += new EventHandler(item_PropertyChanged);
            ListViewItem item = new ListViewItem();

            // SubItems[0] is the number column (item.Text), so name, interval, windows and the
            // camera count land at SubItems 1 to 4. RefreshListViewItem writes to those same indexes.
            item.SubItems.Add(patrolgroup.Name);
            item.SubItems.Add(patrolgroup.PatrolInterval.ToString());
            StringBuilder sb = new StringBuilder();
            // Window indexes are shown 1-based, each followed by a comma. For example,
            // ViewPlayItems {0, 2} becomes "1,3,".
            foreach (int i in patrolgroup.ViewPlayItems)
            {
                sb.Append(Convert.ToString(i + 1) + ",");
            }
            item.SubItems.Add(sb.ToString());
            item.SubItems.Add(patrolgroup.PatrolNodeCount.ToString());
            // The row must be in the list before Text is set, because item.Index is only
            // meaningful then. The third row has Index 2, so its Text is "3".
            listView1.Items.Add(item);
            item.ImageIndex = 0;
            item.Tag = patrolgroup;
            item.Text = Convert.ToString(item.Index + 1);
            // Selection and a toolbar refresh happen only while the list has focus, so a group
            // added while focus is elsewhere leaves the current selection alone.
            if (listView1.ContainsFocus)
            {
               item.Selected = true;
               RefreshToolbars();
            }
        }

         void PatrolManagerHelper_StoppedPatrol(object sender, EventArgs e)
        {
            // The manager raises this event with the IntervalPatrol as sender, and the manager
            // maps it back to its group. Matching rows get the idle icon; unlike the start
            // handler, the list is not rebuilt.
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup patrolGroup = PatrolManagerHelper.GetPatrolGroupByPatrol(patrol);
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Tag is PatrolGroup)
                {
                    if (item.Tag as PatrolGroup == patrolGroup)
                    {
                        item.ImageIndex = 0;
                    }
                }
            }

            RefreshToolbars();

        }

        /// <summary>
        /// SDK中的‘开始巡检’事件, 要性图标改为蓝色，表示该选项已经开始巡检
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PatrolManagerHelper_StartedPatrol(object sender, EventArgs e)
        {
            IntervalPatrol patrol = sender as IntervalPatrol;
            PatrolGroup patrolGroup = PatrolManagerHelper.GetPatrolGroupByPatrol(patrol);
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Tag is PatrolGroup)
                {
                    if (item.Tag as PatrolGroup == patrolGroup)
                    {
                        // RefreshList below rebuilds every row and sets each icon from
                        // IsPatroling, so the icon set here does not survive the rebuild.
                        item.ImageIndex = 1;
                    }
                }
            }
            RefreshList();
            RefreshToolbars();
        }

        /// <summary>
        /// 响应改变语言事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            // Only the column headers are re-read; row contents are left as they are.
            InitLanguage();
        }

        /// <summary>
        /// 初始化语言资源 
        /// </summary>
        private void InitLanguage()
        {
            // These lookups replace the header texts that InitializeComponent set.
            this.columnNo.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.NO");
            this.columnPatrolGroupName.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.colPatrolName");
            this.columnPatrolInterval.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.colPatrolInterval");
            this.columnViewPlayNO.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.PatrolVideoForms");
            this.columnCameraCount.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.CameraCount");
        }

        /// <summary>
        /// 根据选定的节点在巡检队列列表中刷新工具栏状态
        /// </summary>
        private void RefreshToolbars()
        {
            // Unlike t_Tick, this only updates item states and does not force a repaint.
            foreach (ToolStrip tools in Toolbars)
            {
                ToolbarService.UpdateToolbar(tools);
            }
        }

        private ContextMenuStrip ContextMenu;
        private ToolStrip[] Toolbars;

        private ToolStrip[] CreateToolBars(string path)
        {
            // Each strip returned is added to Controls and docked at the top. A null result is
            // returned unchanged.
            ToolStrip[] tools = ToolbarService.CreateToolbars(this, path);
            if (tools != null)
            {
                foreach (ToolStrip tool in tools)
                {
                    this.Controls.Add(tool);
                    tool.Dock = DockStyle.Top;
                }
            }
            return tools;
        }

        #region IPatrolGroupExplorer 成员

        /// <summary>
        /// 显示加入巡检队列的对话框
        /// </summary>
        /// <returns></returns>
        public PatrolGroup ShowAddPatrolForm()
        {
            PatrolPropertyForm form = new PatrolPropertyForm();
            // The form starts with no group. On OK the group it exposes is passed to the manager,
            // and the row itself comes from the AddedPatrolGroup handler. Cancel returns null.
            form.Patrol = null;
            form.Text = ResourceStrings.AddPatrol;
            if (form.ShowDialog() == DialogResult.OK)
            {
                PatrolManagerHelper.AddPatrolGroup(form.Patrol);
                return form.Patrol;
            }
            return null;
        }
        /// <summary>
        /// 显示巡检队列的属性页
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void ShowPatrolPropertyForm(PatrolGroup PatrolGroup)
        {
            if (PatrolGroup != null)
            {
                PatrolPropertyForm form = new PatrolPropertyForm();
                form.Patrol = PatrolGroup;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The row is redrawn first and then the single group is saved through the
                    // manager.
                    RefreshListViewItem(PatrolGroup);
                    //保存巡检队列
                    PatrolManagerHelper.SaveSinglePatrol(PatrolGroup);
                }
            }
        }
        /// <summary>
        /// 开始某个巡检队列的巡检
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void StartPatrol(PatrolGroup PatrolGroup)
        {
            PatrolGroup group = PatrolGroup;
            if (group != null)
            {             
                try
                {
                    // Only PatrolException is caught and shown to the user; other exceptions reach
                    // the caller. The icon change arrives later through StartedPatrol.
                    PatrolManagerHelper.StartPatrol(group);                    
                }
                catch (PatrolException ex)
                {
                    MessageService.ShowError(ex.Message);
                }
            }

        }

        /// <summary>
        /// 停止巡检
        /// </summary>
        /// <param name="PatrolGroup"></param>
        public void StopPatrol(PatrolGroup PatrolGroup)
        {
            PatrolGroup group = PatrolGroup;
            if (group != null)
            {
                // Unlike StartPatrol, no exception is caught here.
                PatrolManagerHelper.Stoppatrol(group);
            }
        }

        /// <summary>
        /// 删除所选项
        /// </summary>
        public void RemoveSelectedItems()
        {
            if (listView1.SelectedItems.Count > 0)
            {
                if (MessageBox.Show(ResourceStrings.RemoveSelectedItem, ResourceStrings.Info, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // The designer sets MultiSelect to false, so at most one row is handled.
                    // Counting down keeps indexes valid if rows leave SelectedItems while groups
                    // are being removed.
                    for (int i = listView1.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        PatrolGroup group = listView1.SelectedItems[i].Tag as PatrolGroup;
                        PatrolManagerHelper.RemovePatrolGroup(group);
                    }
                }
            }
        }


        /// <summary>
        /// 暂用
        /// </summary>
        /// <param name="PatrolGroup"></param>
        /// <returns></returns>
        public IntervalPatrol GetPatrolByPatrolGroup(PatrolGroup PatrolGroup)
        {
            if (PatrolGroup == null)
            {
                return null;
            }
            // Patrolors maps groups to their running patrol objects. A group without an entry
            // yields null, as does a null group.
            if (PatrolManagerHelper.Patrolors.ContainsKey(PatrolGroup))
                return PatrolManagerHelper.Patrolors[PatrolGroup];
            return null;
        }
        /// <summary>
        /// 保存巡检队列 
        /// </summary>
        public void SaveAllPatrol()
        {
            PatrolManagerHelper.SaveAllPatrol();
        }

        /// <summary>
        /// The list is cleared and rebuilt from PatrolManagerHelper.PatrolGroups, so row numbers,
        /// texts and icons are recomputed from scratch.
        /// </summary>
        public void RefreshList()
        {
            listView1.Items.Clear();
            foreach (PatrolGroup patrolGroup in PatrolManagerHelper.PatrolGroups)
            {
                // Each group is handled inside its own try, so a failing group is logged and the
                // rest are still listed.
                try
                {
                    // Delegates with the same target and method compare equal, so this removes any
                    // handler attached earlier, whether by RefreshList or the add handler.
                    // Removing one that was never attached does nothing. Each group therefore ends
                    // up with exactly one handler.
                    patrolGroup.PropertyChanged -= new EventHandler(item_PropertyChanged);

                    ListViewItem item = new ListViewItem();

                    item.SubItems.Add(patrolGroup.Name);
                    item.SubItems.Add(patrolGroup.PatrolInterval.ToString());
                    StringBuilder builder = new StringBuilder();
                    foreach (int i in patrolGroup.ViewPlayItems)
                    {
                        builder.Append(Convert.ToString(i + 1) + ",");
                    }
                    item.SubItems.Add(builder.ToString());

                    string counter = patrolGroup.PatrolNodeCount.ToString();
                    item.SubItems.Add(counter);
                    listView1.Items.Add(item);
                    // The icon reflects the group's current IsPatroling flag.
                    item.ImageIndex = patrolGroup.IsPatroling == true ? 1 : 0;
                    item.Tag = patrolGroup;
                    item.Text = Convert.ToString(item.Index + 1);
                    patrolGroup.PropertyChanged += new EventHandler(item_PropertyChanged);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        void item_PropertyChanged(object sender, EventArgs e)
        {
            // A sender that is not a PatrolGroup becomes null, and RefreshListViewItem then
            // returns at once.
            RefreshListViewItem(sender as PatrolGroup);
        }

        /// <summary>
        /// 刷新列表中某项的值
        /// </summary>
        /// <param name="PatrolGroup"></param>
        private void RefreshListViewItem(PatrolGroup PatrolGroup)
        {
            // The fixed indexes 1 to 4 rely on rows built by RefreshList or the add handler. Only
            // the first matching row is rewritten, and errors are logged instead of thrown.
            if (PatrolGroup == null)
            {
                return;
            }
            try
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    if (item.Tag is PatrolGroup)
                    {
                        PatrolGroup PtrlGroup = item.Tag as PatrolGroup;
                        if (PtrlGroup == PatrolGroup)
                        {
                            item.SubItems[1].Text = PatrolGroup.Name;
                            item.SubItems[2].Text = PatrolGroup.PatrolInterval.ToString();
                            StringBuilder sb = new StringBuilder();
                            foreach (int i in PatrolGroup.ViewPlayItems)
                            {
                                sb.Append(Convert.ToString(i + 1) + ",");
                            }
                            item.SubItems[3].Text = sb.ToString();
                            item.SubItems[4].Text = PatrolGroup.PatrolNodeCount.ToString();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
        #endregion

     


        /// <summary>
        /// 列表项选择改变时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared. In that case
            // m_PatrolGroup is kept and SelectedChanged is not raised, but the toolbars are still
            // refreshed.
            if (listView1.SelectedItems.Count > 0)
            {
                m_PatrolGroup = listView1.SelectedItems[0].Tag as PatrolGroup;
                // When ReadPatrol returns true, the camera column is rewritten from the group's
                // Items.Count instead of PatrolNodeCount.
                if (PatrolManagerHelper.ReadPatrol(m_PatrolGroup))
                {
                    foreach (ListViewItem item in listView1.Items)
                    {
                        if (item.Tag is PatrolGroup)
                        {
                            PatrolGroup PtrlGroup = item.Tag as PatrolGroup;
                            if (PtrlGroup == m_PatrolGroup)
                            {
                                item.SubItems[4].Text = PtrlGroup.Items.Count.ToString();
                            }
                        }
                    }
                }

                OnSelectedChanged(EventArgs.Empty);
            }

            RefreshToolbars();
            // Focus returns to the list, which makes the ContainsFocus check in the add handler
            // pass for later additions.
            listView1.Select();
        }
        /// <summary>
        /// 双击子项进入巡检队列事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The event acts on the selected row, not the row under the mouse position.
            if (listView1.SelectedItems.Count <= 0)
                return;
            ListViewItem item = listView1.SelectedItems[0];
            if (item.Tag is PatrolGroup)
            {
                PatrolGroup group = item.Tag as PatrolGroup;
                OnEnterPatrolGroup(new EnterPatrolGroupEventArgs(group));
            }
        }

        /// <summary>
        /// The timer is not part of components, so it is stopped and unhooked here on its own; this
        /// happens whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            }
            if (t != null)
            {
                t.Tick -= new EventHandler(t_Tick);
                t.Enabled = false;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IPatrolGroupExplorer 成员

        /// <summary>
        /// Raised from a double click with the row's group.
        /// </summary>
        public event EventHandler<EnterPatrolGroupEventArgs> EnterPatrolGroup;
        /// <summary>
        /// Raised only when a row is actually selected.
        /// </summary>
        public event EventHandler SelectedChanged;
        private void OnEnterPatrolGroup(EnterPatrolGroupEventArgs e)
        {
            if (EnterPatrolGroup != null)
            {
                EnterPatrolGroup(this, e);
            }
        }
        private void OnSelectedChanged(EventArgs e)
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, e);
            }
        }

        /// <summary>
        /// Null until the first row is selected; afterwards it holds the last selected group.
        /// </summary>
        public PatrolGroup SelectedPatrolGroup
        {
            get {
                return m_PatrolGroup;
            }
        }

        /// <summary>
        /// 暂用
        /// </summary>
        /// <returns></returns>
        public bool DoPreview()
        {
            // Returns false without doing anything; DoNext below does the same.
            return false;
        }
        /// <summary>
        /// 暂用
        /// </summary>
        /// <returns></returns>
        public bool DoNext()
        {
            return false;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// The class lists IDisposable again, so calls through IDisposable reach this method. The
        /// static LanguageChanged handler is detached here and in Dispose(bool).
        /// </summary>
        public new void Dispose()
        {
            // Removing the handler here and again in Dispose(bool) is harmless, because a second
            // removal finds no match. base.Dispose then calls Dispose(true).
            ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
            base.Dispose();
        }

        #endregion
    }
}
